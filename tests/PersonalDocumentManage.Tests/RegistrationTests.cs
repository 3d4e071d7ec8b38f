/*
 * Tests that Glb.checkVerificationCode rejects entries using the shared
 * Properties.Settings.Default values, and that RandomSequence swaps undo with the same seed.
 */
using System.Text;
using PersonalDocumentManage;
using Xunit;

namespace PersonalDocumentManage.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void VerificationFailsWithoutTheRightCode()
        {
            // Settings.Default is shared, so these assignments are visible to Glb and to later
            // tests.
            Properties.Settings settings = Properties.Settings.Default;
            settings.registrationCode = 0;
            settings.userMailbox = "";
            settings.verificationCode = "123456";
            Assert.False(Glb.checkVerificationCode());
            // With the code zeroed, the check is expected to leave a six-digit registration code
            // behind.
            Assert.InRange(settings.registrationCode, 100000, 999999);

            settings.userMailbox = "user@example.com";
            settings.verificationCode = "";
            Assert.False(Glb.checkVerificationCode());
            settings.verificationCode = "123456";
            // A filled mailbox with a guessed code must still fail.
            Assert.False(Glb.checkVerificationCode());
        }

        [Fact]
        public void SwapIsUndoneAndHashIsSha512()
        {
            string text = "user@example.com123456";
            string swapped = RandomSequence.RandomSequence.randomSwap(text, 123456);
            Assert.NotEqual(text, swapped);
            Assert.Equal(text, RandomSequence.RandomSequence.randomSwapReverse(swapped, 123456));

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            // The byte overloads must round-trip the same way.
            Assert.Equal(bytes, RandomSequence.RandomSequence.randomSwapReverse(RandomSequence.RandomSequence.randomSwap(bytes, 42), 42));

            // The expected value is the SHA-512 digest of "abc" as uppercase hex with no
            // separators.
            Assert.Equal("DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A"
                + "2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F", HashHlp.HashHlp.GetHashString("abc"));
        }
    }
}
