/*
 * Supervises a set of child server processes described in the "servers" configuration node.
 * GetSetting turns each configured server into one command-line string, and Main launches
 * ServerBase.exe once per string through ProcessStart. Main then draws a two-column console panel
 * and polls every five seconds, restarting children that have exited and, while the console is
 * shown, copying seven output lines from each child into its panel. A second thread runs
 * ConsoleMiniIcon, whose menu items stop or restart children by writing "exit" to their standard
 * input or by clearing their slot. The process array and isRun are shared by both threads, and
 * index i in process, setting and the name array refers to the same server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PBB.ConsoleHelp;
using System.Threading;
using PBB.Server;
using PBB.Common;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace BeginServer
{
    class ServerMain
    {
        /// <summary>
        /// One entry per configured server, at the same index as setting; a null entry marks a
        /// server closed from the menu, which the polling loop reports but does not restart.
        /// </summary>
        static Process[] process;
        /// <summary>
        /// Keeps the polling loop running; the exit menu items on the menu thread set it to false.
        /// </summary>
        static bool isRun;
        static string[] setting;

        static void Main(string[] args)
        {
            //GetConfSetting
            setting=GetSetting();


            process = new Process[setting.Length];
            string[] name = new string[setting.Length];
            for (int i = 0; i < setting.Length; i++)
            {
                ConsoleDraw.ChangePreColor(ConsoleColor.Red);
                ProcessStart(i);

                // The server name is an XML element name, which cannot contain a space, so the
                // first space-separated token of the argument string is always the name.
                string allName = setting[i].Split(' ')[0];
                name[i] = allName;
                // Right-aligns the name in 20 characters by prepending 20 - length spaces; for
                // example "Login" gets 15 spaces, and a name of 20 or more characters is left
                // unchanged.
                for (int k = 20 - allName.Length, j = 0; j < k; j++) allName = " " + allName;
                // Panels form a two-column grid 38 characters wide and 11 rows tall; server 3, for
                // example, is labelled at column 38, row 13.
                Console.SetCursorPosition((i % 2) * (20 + 18), (i / 2) * 11 + 2);
                Console.WriteLine(allName);
            }
            ConsoleDraw.ChangePreColor(ConsoleColor.White);
            //输出界面
            ConsoleDraw cd = new ConsoleDraw("总服务器", 40, 2 + (setting.Length + 1) / 2 * 11);
            cd.DrawWindow();
            cd.DrawLine(19, 1, DirectionEnum.Vertical, '◇', ConsoleColor.Green);

            Thread th = new Thread(ConsoleMiniIcon);
            th.Start(name);

            DebugLog dl = new DebugLog("全部进程信息");
           
            // Draws a separator above every band after the first; with 3 servers only i = 1 runs,
            // drawing at row 11.
            for (int i = 1; i < setting.Length / 2 + 1; i++)
            {
                cd.DrawLine(1, i * 11, DirectionEnum.Horizontal, '◇', ConsoleColor.Green);
            }
            Thread.Sleep(1000);
            isRun = true;
            while (isRun)
            {
                try
                {
                    for (int i = 0; i < process.Length; i++)
                    {
                        Process server = process[i];
                        if (server == null)
                        {
                            Console.SetCursorPosition((i % 2) * (20 + 18) + 10, 4 + (i / 2) * 11);
                            Console.WriteLine("服务器已关闭          ");
                            dl.WriteLog(DateTime.Now.ToLongTimeString() + ":第" + i + "个服务器重新启动", true);
                            dl.Flush();
                        }
                        else if (server.HasExited)
                        {
                            // An exited child is disposed, and ProcessStart then replaces its
                            // array slot with a fresh process, so menu-requested restarts only
                            // need to make the child exit.
                            server.Dispose();
                            ProcessStart(i);
                            Console.SetCursorPosition((i % 2) * (20 + 18) + 10, 4 + (i / 2) * 11);
                            Console.WriteLine("服务器重启中          ");
                        }
                        else if (PBB.ConsoleHelp.ConsoleHelp.show)
                        {
                            // Sends an empty line to the child, then reads exactly seven lines
                            // back; each ReadLine blocks until the child writes a line, so one
                            // silent child stalls the whole loop.
                            server.StandardInput.WriteLine("");
                            for (int j = 0; j < 7; j++)
                            {
                                Console.SetCursorPosition((i % 2) * (20 + 18) + 10, j + 4 + (i / 2) * 11);
                                Console.WriteLine(server.StandardOutput.ReadLine());
                            }
                        }
                    }
                }
                catch (Exception e) { PBB.ConsoleHelp.ConsoleHelp.ShowMessage(e.Message + e.StackTrace); }
                // Any exception in a pass is shown as a message, and polling resumes after the
                // delay.
                Thread.Sleep(5000);
            }
        }
        static void ProcessStart(int i)
        {
            Process server = new Process();
            // The slot is assigned before Start, so the loop and menus see the new process even if
            // Start throws.
            process[i] = server;
            server.StartInfo.FileName = "ServerBase.exe";
            server.StartInfo.UseShellExecute = false;
            // Both streams are redirected so the loop and the menus can write "exit" or blank
            // lines to the child and read its output.
            server.StartInfo.RedirectStandardInput = true;
            server.StartInfo.RedirectStandardOutput = true;

            // Passes the string built by GetSetting: name, quoted path and class, then the seven
            // numeric values.
            server.StartInfo.Arguments = setting[i];
            server.Start();
        }
        static void ConsoleMiniIcon(object o)
        {
            string[] name = o as string[];
            PBB.ConsoleHelp.ConsoleHelp.DisableCloseButton();
            PBB.ConsoleHelp.ConsoleHelp.CreatMenuItem("全部重启").Click += delegate(object x, EventArgs y)
            {
                if (PBB.ConsoleHelp.ConsoleHelp.IsOK("确定全部服务器重启？"))
                    for (int i = 0; i < process.Length; i++)
                    {
                        if (process[i] != null)
                        {
                            // Only asks the child to exit; the polling loop notices HasExited and
                            // restarts it.
                            process[i].StandardInput.WriteLine("exit");
                        }
                        else ProcessStart(i);
                    }
            };
            for (int i = 0; i < process.Length; i++)
            {
                MenuItem mi = PBB.ConsoleHelp.ConsoleHelp.CreatMenuItem(name[i], "重启", "关闭");
                // The server index is stored in each submenu item's Tag because one shared handler
                // serves every server and reads the index back on click.
                mi.MenuItems[0].Tag = i;
                mi.MenuItems[1].Tag = i;
                mi.MenuItems[0].Click += delegate(object x, EventArgs y)
                {
                    int ind = int.Parse((x as MenuItem).Tag.ToString());
                    if (process[ind] != null)
                        process[ind].StandardInput.WriteLine("exit");
                    else ProcessStart(ind);
                };

                mi.MenuItems[1].Click += delegate(object x, EventArgs y)
                {
                    int ind = int.Parse((x as MenuItem).Tag.ToString());
                    if (process[ind] != null)
                    {
                        process[ind].StandardInput.WriteLine("exit");
                        // Clearing the slot after sending "exit" keeps the polling loop from
                        // restarting this server.
                        process[ind] = null;
                    }
                };
            }
            PBB.ConsoleHelp.ConsoleHelp.CreatMenuItem("强制退出").Click += delegate(object x, EventArgs y)
            {
                if (PBB.ConsoleHelp.ConsoleHelp.IsOK("确定强退，数据将不保存？"))
                {
                    isRun = false;
                    KillAllChildProcess();
                    Process.GetCurrentProcess().Kill();
                }
            };

            PBB.ConsoleHelp.ConsoleHelp.CreatMenuItem("安全退出").Click += delegate(object x, EventArgs y)
            {
                if (PBB.ConsoleHelp.ConsoleHelp.IsOK("确定退出？"))
                {
                    isRun = false;
                    for (int i = 0; i < process.Length; i++)
                    {
                        if (process[i] != null)
                            process[i].StandardInput.WriteLine("exit");
                    }
                    // Gives the children six seconds to handle "exit" before this process kills
                    // itself.
                    Thread.Sleep(6000);
                    Process.GetCurrentProcess().Kill();
                }
            };
            // Called only after all menu items and their handlers have been created.
            PBB.ConsoleHelp.ConsoleHelp.StartListen();

        }

        private static void KillAllChildProcess()
        {
            for (int i = 0; i < process.Length; i++)
            {
                try
                {
                    // A null or already-ended entry makes Kill throw; the exception is swallowed
                    // so the remaining children are still killed.
                    process[i].Kill();
                }
                catch (Exception) { }
            }

        }
        static string[] GetSetting()
        {
            List<string> allSetting = new List<string>();
           
            foreach (System.Xml.XmlNode xn in StaticFactory.GetSettingNode("servers").ChildNodes)
            {
                string aname = xn.Name;
                string path = "";
                string className = "";
                // Values missing from the XML stay at these defaults: 0 for all numbers except
                // bigrecbuff, which is 8.
                int tcpport = 0, poolnum = 0, recbuff = 0, udpport = 0, udprec = 0, bigsendbuff = 0;
                int bigrecbuff = 8;
                foreach (System.Xml.XmlNode cxn in xn.ChildNodes)
                {
                    
                    try
                    {
                        if (cxn.Name == "path")
                        {
                            path = cxn.InnerText;
                            // The pattern matches any dot, so a path without one gets ".dll"
                            // appended; "Login" becomes "Login.dll", while "Login.exe" is kept as
                            // is.
                            if (!Regex.IsMatch(path,"[.]+")) path += ".dll";
                        }
                        else
                        if (cxn.Name == "namespace.class") className = cxn.InnerText;
                        else
                        if (cxn.Name == "tcpport") tcpport = int.Parse(cxn.InnerText);
                        else
                        if (cxn.Name == "poolnum") poolnum = int.Parse(cxn.InnerText);
                        else
                        if (cxn.Name == "recbuff") recbuff = int.Parse(cxn.InnerText);
                        else
                        if (cxn.Name == "udpport") udpport = int.Parse(cxn.InnerText);
                        else
                        if (cxn.Name == "udprec") udprec = int.Parse(cxn.InnerText);
                        else if (cxn.Name == "bigsendbuff") bigsendbuff = int.Parse(cxn.InnerText);
                        else if (cxn.Name == "bigrecbuff") bigrecbuff = int.Parse(cxn.InnerText);
                    }
                    catch (Exception) { MessageBox.Show(cxn.Name + "格式错误"); }

                }
                // A server needs a path, a class name and at least one nonzero port; otherwise it
                // is reported and left out of the returned array.
                if (path == "" || className == "" || (tcpport == 0 && udpport == 0))
                {
                    MessageBox.Show(aname + "路径类名无效，或者tcp和udp端口不能都为零");
                }
                else
                    allSetting.Add(string.Format("{0} \"{1}\" \"{2}\" {3} {4} {5} {6} {7} {8} {9}",
                        aname,
                        path,
                        className, tcpport, poolnum, recbuff, udpport, udprec, bigsendbuff, bigrecbuff
                    ));

            }
            return allSetting.ToArray();
        }


    }
}
