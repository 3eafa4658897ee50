// Does the engine's part for a player: builds the two scenes, runs the frames and takes one typed command a line.
using System;
using System.IO;
using UnityEngine;

Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shooter");
Directory.CreateDirectory(Application.persistentDataPath);
Scenes.Register();
Application.LoadLevel("menuScene");
Engine.Step();
Console.WriteLine(Scenes.Help);
Console.WriteLine(Scenes.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
	Console.WriteLine("> " + line);
	Scenes.Do(line);
	Console.WriteLine(Scenes.Screen());
}
