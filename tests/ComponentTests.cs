/*
 * Tests components that work on their own, each with only the objects it needs. They cover the
 * AudioManager's cap on sounds, its removal of finished sources and its single instance;
 * CutoutMask rendering through a changed copy of its material; DropdownSample's message; and menu
 * particles stepping with frame time. Time advances through PlayerLoop.Frame and Scene.Wait.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

/// <summary>
/// The components that callers use on their own.
/// </summary>
public class ComponentTests
{
    [Fact]
    public void AudioManagerPlaysUnderItsCapAndKeepsOneManager()
    {
        Stage.Reset();
        AudioManager manager = new GameObject("AudioManager").AddComponent<AudioManager>();
        PlayerLoop.Frame(1f / 60f);
        AudioClip clip = new AudioClip { length = 1f };

        for (int i = 0; i < 5; i++)
        {
            // Five plays of a 1 s clip are accepted at once. A sixth while they still play is
            // refused.
            Assert.True(manager.PlaySound(clip));
        }
        Assert.False(manager.PlaySound(clip));
        Assert.False(manager.PlaySound((AudioClip)null));

        // The five finished sources are gone, and so is the refused one.
        Scene.Wait(1.1f);
        // 1.1 s is 66 frames, which is past the 1 s clip, so every manager-made source is expected
        // gone.
        Assert.Empty(manager.GetComponentsInChildren<AudioSource>());
        Assert.True(manager.PlaySound(clip));

        // A scene source that the caller owns is kept once it has played.
        AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
        music.clip = clip;
        Assert.True(manager.PlaySound(music));
        Scene.Wait(1.1f);
        // The == null check is how a destroyed object is detected, so this asserts the caller's
        // source survived.
        Assert.False(music == null);

        GameObject duplicate = new GameObject("AudioManager");
        duplicate.AddComponent<AudioManager>();
        PlayerLoop.Frame(1f / 60f);
        // The second manager's own object is expected destroyed after a frame, and Instance still
        // holds the first.
        Assert.True(duplicate == null);
        Assert.Same(manager, AudioManager.Instance);
    }

    [Fact]
    public void CutoutMaskRendersWithACopyThatInvertsTheStencilTest()
    {
        CutoutMask mask = new GameObject("Cutout").AddComponent<CutoutMask>();
        mask.material.SetInt("_Stencil", 1);

        Material rendered = mask.materialForRendering;

        Assert.NotSame(mask.material, rendered);
        // The copy must test NotEqual (6) while keeping _Stencil 1. The original still reads 0,
        // the value for a key never set.
        Assert.Equal((int)CompareFunction.NotEqual, rendered.GetInt("_StencilComp"));
        Assert.Equal(1, rendered.GetInt("_Stencil"));
        Assert.Equal(0, mask.material.GetInt("_StencilComp"));
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOnlyOnceThePlaceholderOneIsPicked()
    {
        DropdownSample sample = new GameObject("Dropdowns").AddComponent<DropdownSample>();
        TextMeshProUGUI text = sample.gameObject.AddComponent<TextMeshProUGUI>();
        TMP_Dropdown plain = sample.gameObject.AddComponent<TMP_Dropdown>();
        TMP_Dropdown placeholder = sample.gameObject.AddComponent<TMP_Dropdown>();
        Scene.Serialize(sample, ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", placeholder));
        plain.value = 1;
        // -1 means the placeholder is showing, which yields the error text.
        placeholder.value = -1;

        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);

        placeholder.value = 2;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n1 - 2", text.text);
    }

    [Fact]
    public void MenuParticlesAreSteppedByEachFrame()
    {
        Scene scene = Stage.Load();
        float time = scene.menuParticles.time;

        Scene.Wait(0.5f);

        // 0.5 s is 30 frames of 1/60 s, compared to 3 decimal places.
        Assert.Equal(time + 0.5f, scene.menuParticles.time, 3);
    }
}
