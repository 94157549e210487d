/*
 * Checks single components outside a full chapter. Each test builds its own objects through the
 * Host and Scene helpers and advances time with Scene.Run or Host.Step, then reads the resulting
 * state. The flag test also saves, clears the host and reboots to show that a flag set by a tap
 * survives through the save file.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void ReferencedListKeepsIdsWithItemsAndReusesLowest()
    {
        var list = new ReferencedList<string>();
        foreach (var item in new[] { "a", "b", "c", "d" })
        {
            list.Add(item);
        }
        // Removing id 1 ("b") leaves a, c, d with ids 0, 2, 3. Ids stay with their items while the
        // index of "c" shifts from 2 to 1.
        list.RemoveByID(1);
        Assert.Equal("c", list.GetByID(2));
        Assert.Equal("c", list[1]);
        Assert.Equal(3, list.GetIDOf("d"));
        // Removing "a" and then index 0 (which is "c") leaves only "d", still id 3.
        list.Remove("a");
        list.RemoveAt(0);
        Assert.Equal("d", list.GetByID(3));
        // New items take the lowest free ids 0, 1, 2 rather than continuing after 3.
        Assert.Equal(0, list.Add("e"));
        Assert.Equal(1, list.Add("f"));
        Assert.Equal(2, list.Add("g"));
        // Setting by index keeps that slot's id, so "D" takes over id 3.
        list[0] = "D";
        Assert.Equal(3, list.GetIDOf("D"));
        // Enumeration follows index order, not id order, giving D, e, f, g.
        Assert.Equal(new[] { "D", "e", "f", "g" }, list.Cast<string>());
    }

    [Fact]
    public void FlagToggleWritesTheSavedFlag()
    {
        // The object is built inactive and FlagToggle gets its flag before activation. The
        // returned toggle's isOn then reflects the stored flag.
        Func<Toggle> make = () =>
        {
            var go = new GameObject("Music");
            go.SetActive(false);
            go.AddComponent<Toggle>();
            go.AddComponent<FlagToggle>().flag = "music";
            go.SetActive(true);
            return go.GetComponent<Toggle>();
        };
        var controller = Scene.Boot();
        Assert.False(make().isOn);
        Scene.Tap("Music");
        Assert.True(GlobalVariableManager.main.GetFlag("music"));
        // After the save, the host is cleared and GlobalVariableManager.main is nulled, so the
        // rebooted toggle can only get the flag back from the save file.
        controller.Save(null);
        Host.Clear();
        GlobalVariableManager.main = null;
        BootScene.Build(BundleServer.Url);
        Host.Step(Scene.Frame);
        Assert.True(make().isOn);
    }

    [Fact]
    public void TalkingMouthOpensWithLoudAudio()
    {
        Scene.Clear();
        var mouth = Host.Create<TalkingMouth>("Mouth");
        var clip = AudioClip.Create("voice", 44100, 1, 44100, false);
        // One second of mono audio. The first 22050 samples are silent; the rest is a square wave.
        // Integer i / 50 % 2 is 0 or 1, times 2 minus 1 gives -1 or 1, so the wave flips every 50
        // samples.
        clip.SetData(Enumerable.Range(0, 44100).Select(i => i < 22050 ? 0f : i / 50 % 2 * 2 - 1f).ToArray(), 0);
        var source = mouth.GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        var animator = mouth.GetComponent<Animator>();
        Scene.Run(0.4f);
        // At 0.4 s the clip is still in its silent half, and the float reads 0.1 to three
        // decimals.
        Assert.Equal(0.1f, animator.GetFloat("MouthOpen"), 3);
        Scene.Run(0.5f);
        // Well into the loud half, the value has climbed to just under 0.5.
        Assert.InRange(animator.GetFloat("MouthOpen"), 0.49f, 0.5f);
        // A nonzero debug value takes over from the audio level, and the float moves to just under
        // 0.9.
        mouth.debug = 0.9f;
        Scene.Run(1);
        Assert.InRange(animator.GetFloat("MouthOpen"), 0.89f, 0.9f);
    }

    [Fact]
    public void SetAudioPitchAppliesPitchEachFrame()
    {
        Scene.Clear();
        var pitch = Host.Create<SetAudioPitch>("Voice");
        pitch.pitch = 1.5f;
        // The source starts at pitch 1, so a single frame shows the component overwriting it with
        // 1.5.
        pitch.GetComponent<AudioSource>().pitch = 1;
        Host.Step(Scene.Frame);
        Assert.Equal(1.5f, pitch.GetComponent<AudioSource>().pitch);
    }
}
