/*
 * Tests the reflected server-setting parser against a temporary setting.xml, and tests that
 * DebugLog writes its text unchanged.
 */
using System;
using System.IO;
using System.Reflection;
using PBB.Common;
using Xunit;

namespace BeginServer.Tests
{
    public class ServerTests
    {
        [Fact]
        public void GetSettingBuildsWorkerArguments()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.WriteAllText(Path.Combine(dir, "setting.xml"),
                "<setting><servers>" +
                "<A><path>Game</path><namespace.class>Game.Main</namespace.class><tcpport>9001</tcpport></A>" +
                "<B><path>Udp.dll</path><namespace.class>Udp.Main</namespace.class><udpport>9002</udpport><poolnum>5</poolnum><bigrecbuff>16</bigrecbuff></B>" +
                "</servers></setting>");
            string old = Environment.CurrentDirectory;
            // GetSetting reads setting.xml through a relative path, so the working directory must
            // point at the temp folder. The finally block restores it for other tests.
            Environment.CurrentDirectory = dir;
            try
            {
                MethodInfo getSetting = Assembly.Load("BeginServer").GetType("BeginServer.ServerMain")
                    .GetMethod("GetSetting", BindingFlags.NonPublic | BindingFlags.Static);
                // Expected per-server fields are name, quoted path, class, tcpport, poolnum,
                // recbuff, udpport, udprec, bigsendbuff, bigrecbuff. "Game" gains ".dll" while
                // "Udp.dll" keeps its name. Missing numbers become 0, except bigrecbuff, which is
                // 8 in A.
                Assert.Equal(new[] { "A \"Game.dll\" \"Game.Main\" 9001 0 0 0 0 0 8", "B \"Udp.dll\" \"Udp.Main\" 0 5 0 9002 0 0 16" },
                    (string[])getSetting.Invoke(null, null));
            }
            finally { Environment.CurrentDirectory = old; }
        }

        [Fact]
        public void DebugLogWritesLinesOnFlush()
        {
            // A fresh GUID name keeps append mode from mixing in an older log.
            string name = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            DebugLog dl = new DebugLog(name);
            dl.WriteLog("a", false);
            dl.WriteLog("b", true);
            dl.WriteLog("c", true);
            // Without Flush the buffered text would not yet be in the file, because the writer is
            // never closed.
            dl.Flush();
            Assert.Equal("ab" + Environment.NewLine + "c" + Environment.NewLine, File.ReadAllText(name + ".log"));
        }
    }
}
