/*
 * Checks the flow of a floor. Walking into a room spawns its enemies, bars the doors, locks the
 * chest and cross-fades the music until every enemy dies. The staircase loads the next floor with
 * more rooms and scaled enemy health, and the tutorial prompts advance only on the expected
 * inputs. LevelGeneration and Room state is static, so tests read counts such as Room.enemiesAlive
 * and LevelGeneration.rooms directly.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class FloorFightTests
{
    [Fact]
    public void EnteringARoomSpawnsItsEnemiesAndShutsItUntilTheyAreDead()
    {
        Host host = Play.Floor(5);
        Room room = LevelGeneration.rooms[1];
        int triggers = Object.FindObjectsByType<RoomTrigger>().Length;
        Play.WalkTo(host, Play.Centre(room), () => Room.enemiesAlive > 0);
        // One enemy spawns per five non-empty tiles, rounded down: a 4×5 room with 2 empty tiles
        // gives 18 / 5 = 3.
        int tiles = (int)(room.rect.width * room.rect.height) - room.emptyTiles.Count;
        Assert.Equal(tiles / 5, Room.enemiesAlive);
        var enemies = Object.FindObjectsByType<Character>().Where(c => c.CompareTag("Enemy")).ToList();
        Assert.All(enemies, e => Assert.NotNull(e.GetComponent<Slime>()));
        // Entering consumes this room's trigger only.
        Assert.Equal(triggers - 1, Object.FindObjectsByType<RoomTrigger>().Length);
        var level = Play.Find<LevelGeneration>("Tilemap");
        Assert.True(level.waiting);
        host.Wait(3);
        // Bars at local y 0 are shut. After the room is cleared they sit at -2.2.
        Assert.All(room.doors, d => Assert.Equal(0f, d.bars.transform.localPosition.y));
        Assert.True(room.chest.locked);
        // While the room is shut, the second floor source is louder. After clearing, the first is
        // louder again.
        Assert.True(level.floorAudioSource2.volume > level.floorAudioSource.volume);
        host.Run("press Move 1 0");
        host.Wait(4);
        host.Run("press Move 0 0");
        Vector3 at = Play.Player.position;
        Assert.InRange(at.x, room.position.x * 10, (room.position.x + room.rect.width) * 10);
        // Holding right for 4 s leaves the player within the room's bounds, with a tile 10 units
        // wide.
        Assert.InRange(at.z, room.position.y * 10, (room.position.y + room.rect.height) * 10);

        foreach (Character enemy in enemies) enemy.Kill();
        host.Wait(3);
        Assert.Equal(0, Room.enemiesAlive);
        Assert.False(level.waiting);
        Assert.False(room.chest.locked);
        Assert.All(room.doors, d => Assert.Equal(-2.2f, d.bars.transform.localPosition.y, 3));
        Assert.True(level.floorAudioSource.volume > level.floorAudioSource2.volume);
    }

    [Fact]
    public void TheStaircaseLoadsTheNextFloorWithScaledEnemies()
    {
        Host host = Play.Floor(6);
        int seed = LevelGeneration.seed;
        Inventory.runes.Add(new RuneData { name = "Kept", rarity = 1 });
        // Places the player 4 below the staircase trigger so it fires.
        Play.Player.position = Object.FindObjectsByType<EndFloorTrigger>()[0].transform.position + new Vector3(0, -4, 0);
        host.Wait(1.5f);
        Assert.Equal(2, LevelGeneration.floor);
        Assert.Equal(seed + 1, LevelGeneration.seed);
        // Floor 2 has five rooms past the first, no tutorial, and the same runes.
        Assert.Equal(1 + 5, LevelGeneration.rooms.Count);
        Assert.Null(GameObject.Find("Tutorial"));
        Assert.Equal("Kept", Inventory.runes.Single().name);
        host.Wait(2);
        Assert.Equal("Layer 2", Play.Find<TMP_Text>("IntroTitle").text);
        Assert.Equal("The plague spreads.", Play.Find<TMP_Text>("IntroDesc").text);

        Play.WalkTo(host, Play.Centre(LevelGeneration.rooms[1]), () => Room.enemiesAlive > 0);
        host.Wait(0.1f);
        Character enemy = Object.FindObjectsByType<Character>().First(c => c.CompareTag("Enemy"));
        // Base health is 16 for a slime with ProjectileSlimeShoot, 20 for other slimes and 30
        // otherwise, scaled by 0.99 on this floor.
        float baseHealth = enemy.GetComponent<Slime>() ? enemy.GetComponent<ProjectileSlimeShoot>() ? 16 : 20 : 30;
        Assert.Equal(baseHealth * 0.99f, enemy.maxHealth, 3);
    }

    [Fact]
    public void TutorialStepsWaitForMovingSwingingAndDodging()
    {
        Host host = Play.Floor(7);
        var text = Play.Find<TMP_Text>("TutorialText");
        host.Wait(4);
        Assert.StartsWith("Tutorial: " + Tutorial.tutorialTexts[0].Substring(0, 20), text.text);
        host.Wait(26);
        Assert.Equal("Tutorial: " + Tutorial.tutorialTexts[2], text.text);
        host.Run("press Move 1 0");
        host.Wait(0.5f);
        host.Run("press Move 0 0");
        host.Wait(3);
        // Moving does not advance past step 2. The attack press does, and the dodge press then
        // advances past step 3.
        Assert.Equal("Tutorial: " + Tutorial.tutorialTexts[2], text.text);
        host.Run("press Attack");
        host.Wait(8);
        Assert.Equal("Tutorial: " + Tutorial.tutorialTexts[3], text.text);
        host.Wait(3);
        Assert.Equal("Tutorial: " + Tutorial.tutorialTexts[3], text.text);
        host.Run("press Dodge");
        host.Wait(4);
        Assert.StartsWith("Tutorial: " + Tutorial.tutorialTexts[4].Substring(0, 10), text.text);
    }
}
