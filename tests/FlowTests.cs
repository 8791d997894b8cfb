using System.Collections.Generic;
using Serialization;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void BootLoadsSavedLanguageAndProgressThenGoesToVideo()
    {
        List<LogrosEntity> saved = new List<LogrosEntity>();
        for (int i = 0; i < Scenes.LevelCount; i++)
        {
            saved.Add(new LogrosEntity());
        }
        saved[0].isActiveLevel = true;
        saved[1].isActiveLevel = true;
        saved[1].coinsObtain.AddRange(new[] { new Vector3(1, 2, 0), new Vector3(3, 4, 0), new Vector3(5, 6, 0) });
        PlayerPrefs.SetString("lang", "spanish");
        PlayerPrefs.SetString("Save", System.Convert.ToBase64String(UnitySerializer.Serialize(saved)));

        Scenes.Register();
        Application.LoadLevel(1);
        Host.Frame();
        List<string> scenes = new List<string>();

        GameManager gm = GameManager.Instance;
        Assert.Equal(Language.Spanish, LanguageManager.CurrentLanguage);
        Assert.True(gm.logros[1].isActiveLevel);
        Assert.Equal(3, gm.logros[1].coinsObtain.Count);
        Assert.Equal(new Vector3(3, 4, 0), gm.logros[1].coinsObtain[1]);
        Assert.NotNull(HUD.instance);
        for (int i = 0; i < 100; i++)
        {
            Host.Frame();
            if (!scenes.Contains(Application.loadedLevelName))
            {
                scenes.Add(Application.loadedLevelName);
            }
        }
        Assert.Equal("Video", scenes[0]);
        NoErrors();
    }
}
