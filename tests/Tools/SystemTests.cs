/*
 * Checks that SystemFailure.Save appends an exception's message to its log file, and that
 * ProcessHelper finds and kills a process by name. Also checks that LUCItem raises
 * ItemStatuChanged only for changes to its current status object.
 */
using System;
using System.Diagnostics;
using System.IO;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class SystemTests
    {
        [Fact]
        public void SystemFailureAppendsToItsFile()
        {
            string message = "failure " + Guid.NewGuid();
            SystemFailure.Save(new InvalidOperationException(message));
            Assert.Contains(message, File.ReadAllText(SystemFailure.FileName));
        }

        [Fact]
        public void ProcessHelperFindsAndEndsAProcess()
        {
            // The random name keeps ProcessHelper from matching any other process. The program is
            // a copy of /bin/sleep, so its process carries that name.
            string name = "lidarslp" + new Random().Next(100000, 999999);
            string program = Path.Combine(TempFolder.Create(), name);
            File.Copy("/bin/sleep", program);
            // chmod +x makes the copy runnable before Process.Start launches it.
            Process.Start("chmod", "+x " + program).WaitForExit();
            using (Process p = Process.Start(program, "60"))
            {
                Assert.True(ProcessHelper.ProcessIsRunning(name));
                ProcessHelper.KillProcess(name);
                // The test waits up to five seconds for the process to end before checking that
                // its name is no longer found.
                Assert.True(p.WaitForExit(5000));
                Assert.False(ProcessHelper.ProcessIsRunning(name));
            }
        }

        class Item : LUCItem
        {
            public override void Enable() { }
            public override void Disable() { }
        }

        [Fact]
        public void LucItemRaisesForItsFirstAndReplacedStatus()
        {
            Item item = new Item();
            int raised = 0;
            item.ItemStatuChanged += (s, e) => raised++;
            // Changing the status inside the current LUCItemStatu raises the event once, and
            // replacing the object raises it again.
            item.Statu.Statu = ItemStatu.Working;
            Assert.Equal(1, raised);
            LUCItemStatu first = item.Statu;
            item.Statu = new LUCItemStatu(ItemStatu.Idle);
            Assert.Equal(2, raised);
            // After the replacement, the old status object is no longer watched, so changing it
            // raises nothing.
            first.Statu = ItemStatu.Error;
            Assert.Equal(2, raised);
        }
    }
}
