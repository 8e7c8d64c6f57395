// The start. The game is hosted by Unity, so this does Unity's part and no more: it registers the scenes' root
// components and the project settings, starts the world-clock replacement, loads the first scene (GameStart, or the
// one named by the first argument), then runs the commands read from standard input (see HostConsole).
using System;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Tools;
using UnityEngine;
using WorldClockService;

public static class Program
{
    /// <summary>The port of the world-clock replacement; ManagerTimer's settings file points at it.</summary>
    public const int WorldClockPort = 8089;

    /// <summary>The scenes and the project settings (layers and which of them collide).</summary>
    public static void Setup()
    {
        Host.RegisterScene("GameStart", typeof(GameManager), typeof(GameStartScreen));
        Host.RegisterScene("UI", typeof(UIMainViewManager));
        Host.RegisterScene("Battle", typeof(BattleManager), typeof(UIBattleManager), typeof(SoundBattleManager), typeof(EffectBattle), typeof(PoolManager));
        Host.RegisterScene("Preview", typeof(GameManager), typeof(PreviewWaveTool), typeof(PoolManager));
        LayerMask.Define(8, "left_side");
        LayerMask.Define(9, "right_side");
        LayerMask.Define(10, "items");
        // Each side's projectiles pass through its own characters and projectiles.
        Physics2D.IgnoreLayerCollision(8, 8);
        Physics2D.IgnoreLayerCollision(9, 9);
    }

    public static int Main(string[] args)
    {
        Setup();
        using var clock = WorldClockServer.Start(WorldClockPort);
        Host.LoadScene(args.Length > 0 ? args[0] : "GameStart");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = HostConsole.Execute(line);
            if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
        }
        if (!Host.QuitRequested) HostConsole.Quit();
        return 0;
    }
}
