/*
 * Starts floors from fixed seeds and checks the room list, chest placement, triggers, a door on
 * every hallway, and that the map string repeats for the same seed and differs for another.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class FloorTests
{
    [Fact]
    public void FloorIsLaidFromTheTemplatesTheSameWayForTheSameSeed()
    {
        Play.Floor(11);
        var rooms = LevelGeneration.rooms;
        Assert.Equal(1 + 3, rooms.Count);
        // Room 0 is skipped. With i % 3 == 1, room 1 must hold a chest and rooms 2 and 3 must not.
        for (int i = 1; i < rooms.Count; i++) Assert.Equal(i % 3 == 1, rooms[i].chest != null);
        Assert.Equal(rooms.Count - 1, Object.FindObjectsByType<RoomTrigger>().Length);
        Assert.Single(Object.FindObjectsByType<EndFloorTrigger>());
        // A door on each hallway between rooms and on the stub's first tile.
        Assert.Equal(rooms.Count, Object.FindObjectsByType<Door>().Length);
        Tilemap map = Play.Find<Tilemap>("Tilemap");
        foreach (Room room in rooms.Skip(1))
            Assert.Contains(Enumerable.Range(0, 4), i => room.hallwaysSpawned[i]
                && map.GetInstantiatedObject(room.position + room.hallwayPositions[i].Value + LevelGeneration.directions[i]).GetComponentInChildren<Door>() != null);
        // The text form of the map is kept so that seed 11 can be rebuilt and compared against it.
        string layout = Host.Map();

        Play.Floor(11);
        Assert.Equal(layout, Host.Map());
        Play.Floor(12);
        Assert.NotEqual(layout, Host.Map());
    }
}
