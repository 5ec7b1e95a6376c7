// The host: it starts the scene and then reads its commands from standard input, one a line.
System.Console.WriteLine("ready");
Host.Start().Run(System.Console.In);
