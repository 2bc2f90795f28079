// The start: builds the game's scenes on the engine stand-in and plays them on commands typed on
// standard input (see README.md). The optional argument is the folder that keeps the saved data.
using System;
using System.IO;

Host.Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PuzzleGame"));
Host.Run(Console.In);
