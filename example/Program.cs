// Starts the game as the engine would, then reads commands from standard input, one a line.
using System;
using UnityEngine;

GameScene scene = new GameScene();
// This one frame runs Awake, OnEnable, Start and the first Update, so the first line printed shows
// the started game.
scene.Wait(GameScene.Frame);
Console.WriteLine(scene.Screen());
string line;
// The loop ends at the end of input or on "quit", surrounding spaces allowed. Engine.Quit then
// sends OnApplicationQuit.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    // Repeated spaces are dropped, so "hold  PlayButton 0.5" holds the button for 30 frames.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float seconds = 0;
    if (words.Length == 2 && words[0] == "tap")
        scene.Tap(words[1]);
    else if (words.Length == 3 && words[0] == "hold" && float.TryParse(words[2], out seconds))
        scene.Hold(words[1], seconds);
    else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out seconds))
        scene.Wait(seconds);
    else if (words.Length == 1 && words[0] == "escape")
        scene.Escape();
    else
    {
        Console.WriteLine("commands: tap NAME, hold NAME SECONDS, wait SECONDS, escape, quit");
        // Bad input skips both the level check and the screen line.
        continue;
    }
    // A level load ends the program here, without reaching Engine.Quit.
    if (Application.loadedLevelName != null)
    {
        Console.WriteLine("loaded level " + Application.loadedLevelName + ", a scene that is not part of this code; the program ends");
        return;
    }
    Console.WriteLine(scene.Screen());
}
Engine.Quit();
