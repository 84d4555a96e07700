/*
 * Shares one static game across tests, which is why test parallelization is turned off for the
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game's scene as the host program does, on a temporary save folder and a fixed seed.
public static class Scene
{
    public static List<string> _printed = new List<string>();

    public static Host Start(bool newSaveFolder = true, bool skipTutorials = true, string crossPromotionButton = "btn_cancel")
    {
        if (newSaveFolder)
        {
            // A fresh temp folder per start gives each test empty prefs; Start(false) skips this
            // and reloads the previous save.
            string dir = Path.Combine(Path.GetTempPath(), "qqdefense-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("QQDEFENSE_SAVE_DIR", dir);
            EngineLoop.Reset();
            if (skipTutorials)
            {
                // Marking these tutorials as seen keeps their popups and time stop out of tests
                // unless skipTutorials is false.
                foreach (string key in new string[] { PlayerPrefabsKey.TUTORIAL_MENU_DESC, PlayerPrefabsKey.TUTORIAL_AREA_DESC, PlayerPrefabsKey.TUTORIAL_SPAWN_AREA_FULL, PlayerPrefabsKey.TUTORIAL_BOSS_FAIL })
                {
                    PlayerPrefs.SetInt(key, 1);
                }
            }
        }
        Host host = new Host();
        // Output during startup is discarded; _printed then collects only what follows, and the
        // chosen cross-promotion button closes that popup.
        host._print = x => { };
        host.Start(1234);
        _printed = new List<string>();
        host._print = _printed.Add;
        host.Click(crossPromotionButton);
        return host;
    }

    public static InGameData Data { get { return GameGlobal.Instance._ingameData; } }
}
