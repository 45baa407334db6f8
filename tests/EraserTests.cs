/*
 * Runs the full erase on a plugged-in phone folder and with no phone; both tests wait until Mode
 * leaves Erasing. With a phone, Mode must end as Success and the state as Over.
 */
using System.IO;
using iCareFone.ViewModel;
using Xunit;

namespace Tests
{
    public class EraserTests
    {
        [Fact]
        public void EraseEmptiesThePhoneButItsDeviceXml()
        {
            TestPhone.PlugIn();
            TestPhone.WriteFile("/DCIM/100APPLE/IMG_0001.JPG", 300);
            TestPhone.WriteFile("/Applications/Maps/Maps.app", 400);
            File.WriteAllText(TestPhone.Local("/notes.txt"), "private");
            FullDataEraserViewModel eraser = new FullDataEraserViewModel();

            eraser.EraseCommand.Execute(null);
            TestPhone.WaitFor(() => eraser.Mode != EraserMode.Erasing);

            Assert.Equal(EraserMode.Success, eraser.Mode);
            Assert.Equal(ErasingState.Over, eraser.EraseState);
            // GetFileSystemEntries lists files and folders alike, so the DCIM and Applications
            // folders must be gone too, leaving Device.xml as the only entry.
            Assert.Equal(new[] { TestPhone.Local("/Device.xml") }, Directory.GetFileSystemEntries(TestPhone.Root));
        }

        [Fact]
        public void EraseWithNoPhoneFails()
        {
            TestPhone.Unplug();
            FullDataEraserViewModel eraser = new FullDataEraserViewModel();

            eraser.EraseCommand.Execute(null);
            TestPhone.WaitFor(() => eraser.Mode != EraserMode.Erasing);

            Assert.Equal(EraserMode.Failed, eraser.Mode);
        }
    }
}
