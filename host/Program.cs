using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start, Unity's part: load the scenes, run the frames, deliver taps and button clicks.
Scene01.Register();
SceneManager.LoadScene("Loading");
while (Engine.CurrentScene == "Loading")
    Engine.Step();
Engine.Step();

Console.WriteLine(Commands.Help);
string line;
while ((line = Console.ReadLine()) != null && Commands.Run(line))
{
}
