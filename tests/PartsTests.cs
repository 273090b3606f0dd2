/*
 * Covers smaller behaviours: the camera following the mouse or the gyroscope with the sky moving
 * the other way, the sound effect player's clip choice and cooldown, a ghost's click shake and
 * drag scaling, pointer routing when objects overlap, and a few data helpers. Each test builds a
 * menu or level with Start, sometimes adds objects with Engine.Build, then reads positions, scales
 * and played AudioSources after advancing time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PartsTests : TestBase
{
    [Fact]
    public void CameraFollowsMouseOrTiltAndBackgroundMovesAgainstIt()
    {
        Start(0);
        var follow = Find<CameraFollowMouse>("CameraRig");
        Transform camera = follow.pivot.transform, sky = Find<Transform>("Sky");
        // With the mouse on the right edge at mid height, the camera moves 0.5 right and the sky
        // 0.1 left.
        Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f);
        Frames(1);
        Assert.Equal(new Vector3(0.5f, 0f, 0f), camera.localPosition);
        Assert.Equal(new Vector3(-0.1f, 0f, 0f), sky.localPosition);

        follow.useGyroscope = true;
        Input.gyro.attitude = Quaternion.Euler(-5f, 0f, 0f); // a few degrees below level
        // Tilting down settles the camera at -0.1 on y.
        Seconds(1.5f);
        Assert.Equal(new Vector3(0f, -0.1f, 0f), camera.localPosition);
        Input.gyro.attitude = Quaternion.Euler(0f, 50f, 0f); // past forceResetAngle: recentres
        Frames(1);
        // One frame after the recentre, x is 0.5; after 1.5 seconds the camera is back at the
        // origin.
        Assert.Equal(0.5f, camera.localPosition.x, 3);
        Seconds(1.5f);
        Assert.Equal(Vector3.zero, camera.localPosition);
    }

    [Fact]
    public void SoundEffectPicksAClipAndKeepsItsCooldown()
    {
        Start();
        SFXPlayer sfx = null;
        Engine.Build(() => sfx = Scenes.Add<SFXPlayer>("Sfx"));
        sfx.multiClips = new List<AudioClip> { Scenes.Clip("a", 1f), Scenes.Clip("b", 1f) };
        (sfx.minPitch, sfx.maxPitch, sfx.cooldown, sfx.volume) = (0.8f, 1.2f, 0.5f, 0.7f);
        sfx.Play();
        // Play adds an AudioSource with a random clip from the list, a pitch in range and the set
        // volume.
        AudioSource source = AudioSource.played.Last();
        Assert.Contains(source.clip, sfx.multiClips);
        Assert.InRange(source.pitch, 0.8f, 1.2f);
        Assert.Equal(0.7f, source.volume);
        int count = AudioSource.played.Count;
        // A second Play inside the 0.5 s cooldown adds no sound.
        sfx.Play();
        Assert.Equal(count, AudioSource.played.Count);
        Seconds(0.6f);
        // After the cooldown, an empty list falls back to the single clip.
        sfx.multiClips.Clear();
        sfx.clip = Scenes.Clip("single", 1f);
        sfx.Play();
        Assert.Equal("single", AudioSource.played.Last().clip.name);
        Seconds(2f);
        // The first source, with a one-second clip, is gone two seconds later.
        Assert.True(source == null);
    }

    [Fact]
    public void GhostShakesWhenClickedAndGrowsWhileDragged()
    {
        Start(0);
        GhostPawn ghost = LevelManager.Instance.GhostPawns[0];
        InteractionManager.Instance.spawnEcto = false; // no balloon over the ghost
        // A click shakes the scale, which is back at one within 0.2 s.
        EventSystem.current.Click(ScreenOf(ghost));
        Frames(2);
        Assert.NotEqual(Vector3.one, ghost.transform.localScale);
        Seconds(0.2f);
        Assert.Equal(Vector3.one, ghost.transform.localScale);
        // Dragged to the screen centre in 15 steps, the ghost sits at scale 1.2 at the world
        // origin, then eases back to scale 1 within 0.3 s.
        EventSystem.current.Drag(ScreenOf(ghost), new Vector2(960f, 540f), 15);
        Assert.Equal(Vector3.one * 1.2f, ghost.transform.localScale);
        Assert.Equal(Vector3.zero, ghost.transform.position);
        Seconds(0.3f);
        Assert.Equal(Vector3.one, ghost.transform.localScale);
    }

    [Fact]
    public void PointerGoesToTheTopLayersLowestObject()
    {
        Start(2);
        GhostPawn prefab = Scenes.Ghosts.interactions[0].ghostPrefab;
        // Two ghosts of one prefab, at y 0.3 and y 0, both cover the click point at y 0.2.
        LevelManager.Instance.SpawnGhost(prefab);
        LevelManager.Instance.SpawnGhost(prefab);
        LevelManager.Instance.GhostPawns[0].transform.position = new Vector3(0f, 0.3f, 0f);
        LevelManager.Instance.GhostPawns[1].transform.position = Vector3.zero;
        Vector2 point = LevelManager.Instance.mainCamera.WorldToScreenPoint(new Vector3(0f, 0.2f, 0f));
        // The click goes to GhostPawns[1], the lower one, which drops a balloon at its position.
        Assert.Same(LevelManager.Instance.GhostPawns[1].gameObject, EventSystem.current.Click(point));
        var balloon = Object.FindObjectsOfType<EctoBalloon>().Single();
        Assert.Equal(Vector3.zero, balloon.transform.position); // dropped by the lower ghost
        // The second click on the same point hits the balloon, which pops within a frame.
        Assert.Same(balloon.gameObject, EventSystem.current.Click(point)); // balloons lie above ghosts
        Frames(1);
        Assert.True(balloon == null);
        // A click on the ground reaches its TestEventData, which writes text containing Click to
        // the console.
        Assert.Contains("Click", Log(() => EventSystem.current.Click(ScreenOf(Find<TestEventData>("Ground")))));
    }

    [Fact]
    public void SmallParts()
    {
        Start(0);
        Assert.Null(GameObject.Find("Splash")); // Destroyer on start, in the main menu
        // Destroying an entity's GameObject raises its onDestroy within a frame.
        Entity entity = LevelManager.Instance.GhostPawns[0].Entity;
        bool destroyed = false;
        entity.onDestroy.AddListener(() => destroyed = true);
        Object.Destroy(entity.gameObject);
        Frames(1);
        Assert.True(destroyed);

        // Rotating (2, 0) by 90 degrees turns it counter-clockwise to (0, 2).
        Vector2 turned = Vector2Utility.Rotate(new Vector2(2f, 0f), 90f);
        Assert.Equal(new Vector2(0f, 2f), turned);

        var sprite = new Sprite();
        var character = new DialogueCharacterData();
        character.emotions["happy"] = sprite;
        Assert.Same(sprite, character.emotions["happy"]);
        var bank = new DialogueSoundBank();
        bank.sounds["boo"] = Scenes.Clip("boo", 1f);
        Assert.Equal(1f, bank.sounds["boo"].length);
    }
}
