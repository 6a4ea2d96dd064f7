using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays one stage's board from standard input: `l` and `r` slide, `c COL ROW` clicks a block.
/// The engine's part is played by the stand-in's frame loop.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int stageID = 1;
        bool known = args.Length == 0 || int.TryParse(args[0], out stageID);
        string home = AppDomain.CurrentDomain.BaseDirectory;
        if (Environment.GetEnvironmentVariable(Resources.PathVariable) == null)
            Environment.SetEnvironmentVariable(Resources.PathVariable, Path.Combine(home, "Resources"));
        if (Environment.GetEnvironmentVariable(Application.DataPathVariable) == null)
            Environment.SetEnvironmentVariable(Application.DataPathVariable, Path.Combine(home, "Data"));
        if (!known || Resources.Load<StageData>(Res.GetStageAssetPath(stageID)) == null)
        {
            Console.WriteLine("no stage " + (args.Length > 0 ? args[0] : "1"));
            return 1;
        }
        EngineHost.RunInitializeMethods(typeof(GameValues).Assembly);

        var scene = new GamePlayScene(stageID);
        Console.Write(scene.Render());
        string line;
        while (!scene.Cleared && !scene.GameOver && (line = Console.ReadLine()) != null)
        {
            var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            int logged = scene.Log.Count;
            if (parts[0] == "l") scene.SlideLeft();
            else if (parts[0] == "r") scene.SlideRight();
            else if (parts[0] == "c" && parts.Length == 3 && int.TryParse(parts[1], out int col) && int.TryParse(parts[2], out int row)) scene.Click(col, row);
            else { Console.WriteLine("moves: l, r, c COL ROW"); continue; }
            foreach (var entry in scene.Log.GetRange(logged, scene.Log.Count - logged)) Console.WriteLine(entry);
            Console.Write(scene.Render());
        }
        return 0;
    }
}
