// Stand-in for ServerBase.exe, the framework's server host: it loads no DLL and opens no port.
// For each empty line on standard input it writes seven status lines built from its arguments
// (name path class tcpport poolnum recbuff udpport udprec bigsendbuff bigrecbuff) and its own
// state; "exit" or the end of input ends it.
using System;

namespace ServerBase
{
    class ServerBase
    {
        static void Main(string[] args)
        {
            DateTime start = DateTime.Now;
            int answered = 0;
            string line;
            while ((line = Console.ReadLine()) != null && line != "exit")
            {
                if (line != "") continue;
                answered++;
                Fit("name: " + args[0]);
                Fit("dll: " + args[1]);
                Fit("class: " + args[2]);
                Fit("tcp: " + args[3] + "  udp: " + args[6]);
                Fit("pool: " + args[4] + "  rec: " + args[5]);
                Fit("answered: " + answered);
                Fit("up: " + (int)(DateTime.Now - start).TotalSeconds + "s");
            }
        }
        static void Fit(string text)
        {
            Console.WriteLine(text.PadRight(26).Substring(0, 26));
        }
    }
}
