/*
 * Round-trips a text through Encrypter and checks that the cipher differs from it.
 */
using Fenbenix.MeuDelivery.Security;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fenbenix.MeuDelivery.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void EncryptThenDecryptGivesTheTextBack()
        {
            var cipher = Encrypter.Encrypt("senha do caixa");

            Assert.NotEqual("senha do caixa", cipher);
            Assert.Equal("senha do caixa", Encrypter.Decrypt(cipher));
        }
    }
}
