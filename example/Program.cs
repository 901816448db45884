// The start: builds the level, then runs one command a line from standard input (see README.md).
using System;
using System.Globalization;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scene scene = new Scene();
for (string line; (line = Console.ReadLine()) != null; )
	scene.Command(line);
