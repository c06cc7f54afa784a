using KNmMovdeBD;
using Xunit;

namespace KNmMovdeBD.Tests
{
    public class KNmMovdeTests
    {
        [Fact]
        public void DisposeAntesDeSetAppserverNoHaceNada()
        {
            new KNmMovde().Dispose();
        }
    }
}
