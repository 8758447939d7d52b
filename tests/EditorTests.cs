/*
 * Drives the main menu's map picker through scripted clicks and checks that the chosen map name
 * reaches PlayerPrefs and that the play scene is loaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    [Fact]
    public void TheMainMenuListsTheMapsWrapsAndPlayStoresTheChoice()
    {
        using var game = new Play();
        game.Do("wait 2.5"); // the game's first start puts the levels in the maps folder
        using var p = new Play("SME_MainMenu2D", game.Data);
        p.Do("wait 0.1", "click Play");
        var name = GameObject.Find("MapName").GetComponent<Text>();
        // The two names are compared sorted, so the test does not depend on which map the picker
        // shows first.
        var seen = new[] { name.text };
        p.Do("click >");
        seen = seen.Append(name.text).ToArray();
        Assert.Equal(new[] { "Level 1.xml", "Level 2.xml" }, seen.OrderBy(x => x));
        p.Do("click >");
        Assert.Equal(seen[0], name.text); // wraps
        p.Do("click <");
        Assert.Equal(seen[1], name.text);
        p.Do("click Play Selected");
        Assert.Equal(seen[1], PlayerPrefs.GetString("SME_MapName"));
        Assert.True(p.Logged("host: load scene SME_PlayScene2D"));
    }
}
