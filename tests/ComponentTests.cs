/*
 * Checks single components and the client's code conversions on an empty scene, with no server
 * involved. Each test first loads the "Empty" scene with a zero-length step, then builds bare
 * GameObjects and adds components by hand. Time moves only through Steps, 0.25 s per step, so
 * counting steps pins down when a timer acts. For example, a 1-second timer has not acted after
 * four steps and has after five.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Tests share the components' static instances, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The components and the code rules, driven by engine steps on an empty scene.
/// </summary>
public class ComponentTests
{
    public ComponentTests()
    {
        // Assigning the builder again for each test just replaces it, and the zero-length step
        // applies the pending load.
        Host.scenes["Empty"] = () => { };
        SceneManager.LoadScene("Empty");
        Host.Step(0);
    }

    static void Steps(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Step(0.25f);
        }
    }

    [Fact]
    public void AfterTimeComponentsActOnceTheirTimeHasPassed()
    {
        GameObject target = new GameObject("target");
        target.SetActive(false);
        ActiveAfterTime activate = new GameObject("activate").AddComponent<ActiveAfterTime>();
        activate.toDisable = 1;
        activate.toActive = target;
        activate.setActiveDisable();
        DisableAfterTime disable = new GameObject("disable").AddComponent<DisableAfterTime>();
        disable.toDisable = 1;
        disable.setActiveDisable();
        DestroyAfterTime destroy = new GameObject("destroy").AddComponent<DestroyAfterTime>();
        destroy.timeDestroy = 1;
        GameObject spawned = new GameObject("spawned");
        spawned.SetActive(false);
        SpawnAfterTime spawn = new GameObject("spawn").AddComponent<SpawnAfterTime>();
        spawn.timeSpawn = 1;
        spawn.toSpawn = new GameObject[] { spawned };

        // Four steps are exactly 1.0 s, and none of the four components has acted yet; the fifth
        // step, at 1.25 s, fires them all.
        Steps(4);
        Assert.False(target.activeSelf);
        Assert.True(disable.gameObject.activeSelf);
        Assert.Contains("destroy", Host.Print());
        Assert.False(spawned.activeSelf);

        Steps(1);
        Assert.True(target.activeSelf);
        Assert.False(disable.gameObject.activeSelf);
        Assert.DoesNotContain("destroy", Host.Print());
        Assert.True(spawned.activeSelf);

        target.SetActive(false);
        spawned.SetActive(false);
        // With the targets switched back off, 2 more seconds pass without a second activation or
        // spawn, so each timer acts once.
        Steps(8);
        Assert.False(target.activeSelf);
        Assert.False(spawned.activeSelf);
    }

    [Fact]
    public void FadeSpriteFadesAfterItsDelayThenDestroysItself()
    {
        GameObject sprite = new GameObject("sprite");
        Image image = sprite.AddComponent<Image>();
        FadeSprite fade = sprite.AddComponent<FadeSprite>();
        fade.startDelay = 1;
        fade.timeFinal = 1;

        Steps(5);
        Assert.Equal(1, image.color.a);
        Steps(1);
        // The fade starts after the 1 s startDelay. One step's 0.25 s out of timeFinal's 1 s
        // leaves 0.75.
        Assert.Equal(0.75f, image.color.a);
        Steps(2);
        Assert.Contains("sprite", Host.Print());
        // The sprite is still listed after eight steps and is gone after the ninth.
        Steps(1);
        Assert.DoesNotContain("sprite", Host.Print());
    }

    [Fact]
    public void RotationsTurnTheirObjects()
    {
        Transform spinner = new GameObject("spinner").AddComponent<JustRotate>().transform;
        rotation rotating = new GameObject("rotating").AddComponent<rotation>();
        rotating.yRotation = 1;
        GameObject particles = new GameObject("particles");
        particles.AddComponent<randomParticleRotation>().z = true;

        Steps(4);
        // One second gives JustRotate 15 degrees on z, and rotation about 45 on y, checked with a
        // tolerance because of floating-point steps.
        Assert.Equal(15, spinner.localEulerAngles.z);
        Assert.InRange(rotating.transform.localEulerAngles.y, 44, 46);
        rotating.clickOn();
        Steps(4);
        // After clickOn the next second adds about 60 degrees, and after clickOff the angle holds
        // still until clickOn again.
        Assert.InRange(rotating.transform.localEulerAngles.y, 104, 106);
        rotating.clickOff();
        float turned = rotating.transform.localEulerAngles.y;
        Steps(4);
        Assert.Equal(turned, rotating.transform.localEulerAngles.y);
        rotating.clickOn();
        Steps(1);
        Assert.True(rotating.transform.localEulerAngles.y > turned);
        Assert.InRange(particles.transform.localEulerAngles.z, 0, 360);
        float angle = particles.transform.localEulerAngles.z;
        particles.SetActive(false);
        particles.SetActive(true);
        // Re-enabling rolls a new z angle, so this relies on two random draws differing; x stays 0
        // because only z is chosen.
        Assert.NotEqual(angle, particles.transform.localEulerAngles.z);
        Assert.Equal(0, particles.transform.localEulerAngles.x);
    }

    [Fact]
    public void ReverseNormalsFlipsNormalsAndWindingAndFeedsTheCollider()
    {
        GameObject obj = new GameObject("mesh");
        Mesh mesh = new Mesh();
        mesh.normals = new Vector3[] { Vector3.up, Vector3.forward };
        mesh.subMeshCount = 1;
        mesh.SetTriangles(new int[] { 0, 1, 2, 3, 4, 5 }, 0);
        obj.AddComponent<MeshFilter>().mesh = mesh;
        MeshCollider collider = obj.AddComponent<MeshCollider>();
        obj.AddComponent<ReverseNormals>();

        Steps(1);
        Assert.Equal(new Vector3[] { -Vector3.up, -Vector3.forward }, mesh.normals);
        // Each triangle swaps its first two indices, 0 1 2 → 1 0 2, reversing the winding to match
        // the flipped normals.
        Assert.Equal(new int[] { 1, 0, 2, 4, 3, 5 }, mesh.GetTriangles(0));
        Assert.Same(mesh, collider.sharedMesh);
    }

    [Fact]
    public void SliderValuePassShowsAPercentage()
    {
        GameObject label = new GameObject("label");
        Text text = label.AddComponent<Text>();
        SliderValuePass slider = label.AddComponent<SliderValuePass>();

        Steps(1);
        slider.UpdateProgress(0.456f);
        // 0.456 shows as 46%, rounded rather than cut to 45.
        Assert.Equal("46%", text.text);
    }

    [Fact]
    public void PressedButtonGrowsItsIconWhilePointedAt()
    {
        GameObject button = new GameObject("button");
        PressedBtn pressed = button.AddComponent<PressedBtn>();
        Transform icon = new GameObject("icon").transform;
        icon.SetParent(button.transform);

        Steps(1);
        // The handlers get null event data. The icon is the button's child, grown to 1.2 when
        // pointed at or pressed and back to 1 on exit.
        pressed.OnPointerEnter(null);
        Assert.Equal(Vector3.one * 1.2f, icon.localScale);
        pressed.OnPointerExit(null);
        Assert.Equal(Vector3.one, icon.localScale);
        pressed.OnPointerDown(null);
        Assert.Equal(Vector3.one * 1.2f, icon.localScale);
    }

    [Fact]
    public void OrientationResourceAndAngleCodes()
    {
        GameObject inactive = new GameObject("codes");
        inactive.SetActive(false);
        AppLogic logic = inactive.AddComponent<AppLogic>();
        PlayerManager players = inactive.AddComponent<PlayerManager>();
        // Codes "1" to "4" map to North, East, South and West, and OrientationToAngle turns them
        // into -90, 0, 90 and 180 degrees.
        Orientation[] orientations = new string[] { "1", "2", "3", "4" }.Select(logic.StringToOrientation).ToArray();

        Assert.Equal(new Orientation[] { Orientation.North, Orientation.East, Orientation.South, Orientation.West }, orientations);
        // Resource codes 0 to 6 map to the Resource values in order, the same order the inventory
        // and stock arrays use.
        Assert.Equal(Enum.GetValues<Resource>(), Enumerable.Range(0, 7).Select(code => logic.StringToResource(code.ToString())));
        Assert.Equal(new float[] { -90, 0, 90, 180 }, orientations.Select(players.OrientationToAngle));
    }
}
