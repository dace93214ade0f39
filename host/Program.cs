// Starts the game headless, as the Unity player would: loads scene "logo" and runs frames until
// Application.Quit or the limit given by --frames N.
using System;
using UnityEngine.StandIn;

int frames = int.MaxValue;
int i = Array.IndexOf(args, "--frames");
if (i >= 0 && i + 1 < args.Length) frames = int.Parse(args[i + 1]);
Player.LoadFirstScene();
int ran = Player.Run(frames);
Console.WriteLine($"host: {ran} frames run{(Player.IsQuit ? ", the game quit" : "")}.");
