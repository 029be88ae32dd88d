// The host (not engine code): a console program that starts the game at the title and reads one command a line.
using System;

var host = new Host();
Console.WriteLine("Commands: scene NAME, seed N, wait SECONDS, press ACTION [x y], key KEY[+KEY], mouse X Y, click NAME [N], show, map, quit");
Console.Write(Host.Show());
string line;
while (!host.Quit && (line = Console.ReadLine()) != null) Console.Write(host.Run(line));
