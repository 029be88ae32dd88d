/*
 * Builds each floor on a Tilemap. Room shapes are read from sprites by pixel colour, a start room
 * goes at the origin, and new rooms are attached through free hallway openings chosen with a
 * seeded System.Random; the navmesh is then baked. Floor, seed and difficulty are static, so they
 * carry from one floor load to the next. When a Room is initialized, it spawns enemies from its
 * own seed and closes its doors. LevelGeneration then waits until Room.enemiesAlive reaches 0 to
 * open the doors and unlock the chest, while Update crossfades two music sources according to
 * waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.Tilemaps;

public class LevelGeneration : MonoBehaviour
{
    /// <summary>
    /// Indexes 0 to 3 match hallway sides (top, right, bottom, left), so side d and (d+2)%4 face
    /// each other.
    /// </summary>
    public static readonly Vector3Int[] directions =
    {
        Vector3Int.up,
        Vector3Int.right,
        Vector3Int.down,
        Vector3Int.left,
        new Vector3Int(-1, 1),
        new Vector3Int(1, 1),
        new Vector3Int(1, -1),
        new Vector3Int(-1, -1)
    };

    public static List<Room> roomPresets = new List<Room>();
    public static List<Room> rooms = new List<Room>();
    /// <summary>
    /// Layout comes from this generator, so it is reproducible from seed; chest rarity uses
    /// UnityEngine.Random instead.
    /// </summary>
    public static System.Random rand;
    public static int floor = 0;
    public static int playerKills = 0;
    public static int difficulty;

    public static List<GameObject> floorEnemies;

    public static int seed = 0;

    public AudioSource floorAudioSource;
    public AudioSource floorAudioSource2;
    [HideInInspector]
    public bool waiting = false;

    public TileBase tile;
    public TileBase hallTile;
    public NavMeshSurface surface;
    public Sprite[] roomSprites;
    public GameObject roomTrigger;

    public int roomCount;

    public List<GameObject> enemies;
    public List<GameObject> chests;

    public GameObject tutorials;

    private Tilemap tilemap;

    void Start()
    {
        // floor is still 0 only on the first floor of a run; later floors add 1 to the previous
        // seed.
        if (floor == 0)
        {
            seed = UnityEngine.Random.Range(0, 999999);
        }
        else
        {
            seed += 1;
        }

        floor += 1;
        if (floor != 1) Destroy(tutorials);

        // For example, floor 3 adds 7 rooms to the start room; difficulty stops rising at 10.
        roomCount = floor * 2 + 1;
        difficulty = Mathf.Min(floor, 10);

        rooms = new List<Room>();

        floorAudioSource = GameObject.Find("slowmotion").GetComponent<AudioSource>();
        floorAudioSource2 = GameObject.Find("prism").GetComponent<AudioSource>();
        // The second track starts silent, and Update fades it in only while waiting is true.
        floorAudioSource2.volume = 0;
        roomPresets = new List<Room>();
        rand = new System.Random(seed);
        tilemap = GetComponent<Tilemap>();
        floorEnemies = enemies;
        // Pixel colour key: blue on an edge marks a hallway opening, black marks an empty tile,
        // and yellow (1,1,0) marks the chest spot.
        foreach (Sprite roomData in roomSprites)
        {
            // Slot 0 is the top edge, 1 right, 2 bottom and 3 left; each keeps the first blue
            // pixel found on its edge, or stays null if there is none.
            Vector3Int?[] hallPos = new Vector3Int?[4];
            for (int x = 0; hallPos[2] == null && x < roomData.rect.size.x; x++)
            {
                if (roomData.texture.GetPixel(x, 0) == Color.blue) hallPos[2] = new Vector3Int(x, 0);
            }
            for (int y = 0; hallPos[1] == null && y < roomData.rect.size.y; y++)
            {
                Vector2Int cursor = new Vector2Int(Mathf.RoundToInt(roomData.rect.size.x - 1), y);
                if (roomData.texture.GetPixel(cursor.x, cursor.y) == Color.blue) hallPos[1] = new Vector3Int(cursor.x, cursor.y);
            }
            for (int x = 0; hallPos[0] == null && x < roomData.rect.size.x; x++)
            {
                Vector2Int cursor = new Vector2Int(x, Mathf.RoundToInt(roomData.rect.size.y - 1));
                if (roomData.texture.GetPixel(cursor.x, cursor.y) == Color.blue) hallPos[0] = new Vector3Int(cursor.x, cursor.y);
            }
            for (int y = 0; hallPos[3] == null && y < roomData.rect.size.y; y++)
            {
                if (roomData.texture.GetPixel(0, y) == Color.blue) hallPos[3] = new Vector3Int(0, y);
            }
            List<Vector3Int> emptyTiles = new List<Vector3Int>();
            Vector3Int? chestPos = null;
            for (int x = 0; x < roomData.rect.size.x; x++)
            {
                for (int y = 0; y < roomData.rect.size.y; y++)
                {
                    if (roomData.texture.GetPixel(x, y) == Color.black)
                        emptyTiles.Add(new Vector3Int(x, y));
                    else
                    {
                        if (roomData.texture.GetPixel(x, y) == new Color(1, 1, 0))
                        {
                            // If several yellow pixels exist, the last one scanned wins.
                            chestPos = new Vector3Int(x, y);
                        }
                    }
                }
            }

            roomPresets.Add(new Room(roomData.rect, hallPos, chestPos, emptyTiles));
        }
        // The first sprite is the start room: it has no entry hallway (-1), and its early return
        // in CreateRoom skips the chest and the trigger.
        rooms.Add(roomPresets[0].Clone());
        rooms[0].position = new Vector3Int(0, 0);
        CreateRoom(rooms[0], -1, true);
        for (int i = 0; i < roomCount; i++)
        {
            AddRoom();
        }
        bool hallwayAdded = false;
        // rooms holds roomCount+1 entries, so i starts at the last index. Working backward, this
        // lays one two-tile hallway stub out of the first free opening whose landing area is
        // clear.
        for (int i = roomCount; i >= 0 && !hallwayAdded; i--)
        {
            for (int j = 0; j <= 3; j++)
            {
                if (rooms[i].hallwayPositions[j] == null || rooms[i].hallwaysSpawned[j]) continue;
                // The four orthogonal neighbours of the tile two steps outward must all be empty.
                if (tilemap.GetTile(rooms[i].position + rooms[i].hallwayPositions[j].Value + directions[j] * 2 + directions[0]) == null &&
                    tilemap.GetTile(rooms[i].position + rooms[i].hallwayPositions[j].Value + directions[j] * 2 + directions[1]) == null &&
                    tilemap.GetTile(rooms[i].position + rooms[i].hallwayPositions[j].Value + directions[j] * 2 + directions[2]) == null &&
                    tilemap.GetTile(rooms[i].position + rooms[i].hallwayPositions[j].Value + directions[j] * 2 + directions[3]) == null)
                {
                    tilemap.SetTile(rooms[i].position + rooms[i].hallwayPositions[j].Value + directions[j], hallTile);
                    tilemap.SetTile(rooms[i].position + rooms[i].hallwayPositions[j].Value + directions[j] * 2, hallTile);
                    rooms[i].hallwaysSpawned[j] = true;
                    hallwayAdded = true;
                    break;
                }
            }
        }
        surface.BuildNavMesh();
    }

    public void AddRoom()
    {
        Room room;
        int dir;
        Room newRoom = null;
        // Each attempt picks a random placed room and a random starting side, then turns clockwise
        // through all four sides looking for an opening not yet used.
        while (true)
        {
            room = rooms[rand.Next(0, rooms.Count)];
            dir = rand.Next(0, 4);
            bool hasFreeHallway = false;
            for (int i = 0; i <= 3; i++)
            {
                if (room.hallwayPositions[dir] != null && !room.hallwaysSpawned[dir])
                {
                    hasFreeHallway = true;
                    break;
                }
                dir = (dir + 1) % 4;
            }
            if (!hasFreeHallway) continue;

            bool found = false;
            // Each attempt tries up to ten presets before picking a new host room.
            for (int i = 1; i <= 10; i++)
            {
                Room preset = roomPresets[rand.Next(0, roomPresets.Count)];
                // A preset needs an opening on the side facing the host. It must have a chest when
                // rooms.Count % 3 == 1 (counts 1, 4, 7…) and must lack one otherwise.
                if (preset.hallwayPositions[(dir + 2) % 4] == null || (rooms.Count % 3 == 1) == (preset.chestPos == null)) continue;
                newRoom = preset.Clone();
                // This leaves one hallway tile between the two rooms. For example, with the host
                // at (0,0), a right opening at (4,2) and a new room's left opening at (0,3), the
                // position is (6,-1), and the hallway tile lands at (5,2).
                newRoom.position = room.position + room.hallwayPositions[dir].Value + directions[dir] * 2 - newRoom.hallwayPositions[(dir + 2) % 4].Value;
                if (ValidRoom(newRoom))
                {
                    found = true;
                    break;
                }
            }
            if (found) break;
        }
        // Both sides are marked used, so neither opening is chosen again.
        newRoom.hallwaysSpawned[(dir + 2) % 4] = room.hallwaysSpawned[dir] = true;
        CreateRoom(newRoom, (dir + 2) % 4);
        rooms.Add(newRoom);
        surface.BuildNavMesh();
    }

    private void Update()
    {
        if (waiting)
        {
            // A Lerp toward a target with a deltaTime factor gives an easing fade, not a
            // fixed-length one.
            floorAudioSource.volume = Mathf.Lerp(floorAudioSource.volume, 0f, Time.deltaTime * 0.25f);
            floorAudioSource2.volume = Mathf.Lerp(floorAudioSource2.volume, 0.3f, Time.deltaTime * 0.5f);
        }
        else
        {
            floorAudioSource.volume = Mathf.Lerp(floorAudioSource.volume, 0.12f, Time.deltaTime * 0.5f);
            floorAudioSource2.volume = Mathf.Lerp(floorAudioSource2.volume, 0f, Time.deltaTime * 0.5f);
        }
    }

    /// <summary>
    /// Paints every non-empty tile of the room. hallwayDirection is the room's side that faces its
    /// host, and one hall tile is placed just outside it.
    /// </summary>
    public void CreateRoom(Room room, int hallwayDirection, bool startRoom = false)
    {
        for (int x = 0; x < room.rect.size.x; x++)
        {
            for (int y = 0; y < room.rect.size.y; y++)
            {
                Vector3Int pos = new Vector3Int(x, y);
                if (!room.emptyTiles.Contains(pos))
                {
                    tilemap.SetTile(pos + room.position, tile);
                }
            }
        }
        if (hallwayDirection != -1) tilemap.SetTile((room.position + room.hallwayPositions[hallwayDirection].Value) + directions[hallwayDirection], hallTile);

        // roomSeed is drawn for the start room too, before the early return, and Initialize later
        // reuses it to reproduce this room's enemies.
        room.roomSeed = rand.Next(0, 10000);
        if (startRoom) return;
        int chestType = 0;

        float rare = UnityEngine.Random.Range(0f, 100f);
        // For example, on floor 2 a roll of 30 gives type 1; floors 4 and above use the default
        // table, which needs four chest prefabs.
        switch (floor)
        {
            case 1:
                if (rare < 25) chestType = 1;
                break;
            case 2:
                if (rare < 10) chestType = 2;
                else if (rare < 50) chestType = 1;
                break;
            case 3:
                if (rare < 5) chestType = 3;
                else if (rare < 20) chestType = 2;
                else if (rare < 75) chestType = 1;
                break;
            default:
                if (rare < 15) chestType = 3;
                else if (rare < 40) chestType = 2;
                else if (rare < 90) chestType = 1;
                break;
        }

        if (room.chestPos != null)
        {
            room.chest = Instantiate(chests[chestType],
            TilePosToWorld(room.chestPos.Value + room.position) - new Vector3(0, 4.5f, 0),
            Quaternion.Euler(0, 90, 0)).GetComponent<Chest>();
        }
        // For a 5x5 room at (0,0), the centre tile (2,2) maps to world (25,-4,25).
        GameObject trigger = Instantiate(roomTrigger, TilePosToWorld((Vector3)room.position + (Vector3)room.rect.size / 2 - new Vector3(0.5f, 0.5f), -4), Quaternion.identity);
        // CreateRoom runs before rooms.Add, so rooms.Count equals this room's index in rooms.
        trigger.GetComponent<RoomTrigger>().room = rooms.Count;
        // The box is 0.15 tile smaller than the room on each axis, scaled by ten to world units.
        trigger.GetComponent<BoxCollider>().size = new Vector3(room.rect.size.x - 0.15f, 1, room.rect.size.y - 0.15f) * 10;
    }

    /// <summary>
    /// Rejects the room if any tile in the one-tile ring just outside its rectangle is already
    /// painted.
    /// </summary>
    bool ValidRoom(Room room)
    {
        for (int x = 0; x < room.rect.size.x; x++)
        {
            if (tilemap.GetTile(room.position + new Vector3Int(x, -1)) != null) return false;
            if (tilemap.GetTile(room.position + new Vector3Int(x, (int)room.rect.size.y)) != null) return false;
        }
        for (int y = 0; y < room.rect.size.y; y++)
        {
            if (tilemap.GetTile(room.position + new Vector3Int(-1, y)) != null) return false;
            if (tilemap.GetTile(room.position + new Vector3Int((int)room.rect.size.x, y)) != null) return false;
        }
        return true;
    }

    public static Vector3 TilePosToWorld(Vector3 tilePos, float y = 0)
    {
        // Each tile spans ten world units; tile (x,y) maps to its centre at world x*10+5, z =
        // y*10+5.
        return new Vector3(tilePos.x * 10 + 5, y, tilePos.y * 10 + 5);
    }

    public void StartRoomEndWait(Door[] doors, Chest chest = null)
    {
        StartCoroutine(WaitForEnemiedDead(doors, chest));
    }

    public IEnumerator WaitForEnemiedDead(Door[] doors, Chest chest)
    {
        // Setting waiting makes Update fade to the second track until every enemy is gone.
        waiting = true;
        yield return new WaitUntil(() => Room.enemiesAlive == 0);
        if (chest != null) chest.locked = false;
        foreach (Door door in doors) door.Open();
        waiting = false;
    }
}

public class Room
{
    /// <summary>
    /// This count is shared by all rooms and reset to 0 whenever a room initializes.
    /// </summary>
    public static int enemiesAlive = 0;
    public Rect rect;
    public Vector3Int?[] hallwayPositions;
    public Vector3Int? chestPos;
    public List<Vector3Int> emptyTiles;

    public Vector3Int position;
    public bool[] hallwaysSpawned = new bool[4] { false, false, false, false };

    public int roomSeed;

    public Chest chest;

    public List<Door> doors = new List<Door>();


    public Room(Rect rect, Vector3Int?[] hallwayPositions, Vector3Int? chestPos, List<Vector3Int> emptyTiles)
    {
        this.rect = rect;
        this.hallwayPositions = hallwayPositions;
        this.chestPos = chestPos;
        this.emptyTiles = emptyTiles;
    }

    public Room Clone()
    {
        // The clone shares the preset's hallwayPositions array and emptyTiles list, but gets its
        // own position, hallwaysSpawned and doors.
        return new Room(rect, hallwayPositions, chestPos, emptyTiles);
    }

    public string DebugString(int index)
    {
        return string.Format("[Room {0}] Position: {1}, Size: {2}, Hallway Positions: ({3}[{4}], {5}[{6}], {7}[{8}], {9}[{10}])", index, position, rect.size, hallwayPositions[0], hallwaysSpawned[0], hallwayPositions[1], hallwaysSpawned[1], hallwayPositions[2], hallwaysSpawned[2], hallwayPositions[3], hallwaysSpawned[3]);
    }

    public void Initialize()
    {
        System.Random rand = new System.Random(roomSeed);
        // The counter gains 1 per floor tile and spawns an enemy each time it reaches
        // 5/difficulty: one enemy per five tiles at difficulty 1, two per tile at difficulty 10.
        float enemyCooldown = enemiesAlive = 0;
        for (int x = 0; x < rect.size.x; x++)
        {
            for (int y = 0; y < rect.size.y; y++)
            {
                Vector3Int tilePos = new Vector3Int(x, y);
                if (!emptyTiles.Contains(tilePos))
                {
                    enemyCooldown++;
                    for (; enemyCooldown >= (5f / LevelGeneration.difficulty); enemyCooldown -= (5f / LevelGeneration.difficulty))
                    {
                        enemiesAlive++;
                        // Only the first min(count, floor) enemy prefabs are eligible, so floor 1
                        // uses index 0 alone; each spawn is offset by up to ±4 world units.
                        UnityEngine.Object.Instantiate(LevelGeneration.floorEnemies[rand.Next(0, Mathf.Min(LevelGeneration.floorEnemies.Count, LevelGeneration.floor))],
                        LevelGeneration.TilePosToWorld(tilePos + position, -4) + new Vector3(rand.Next(-40, 41), 0, rand.Next(-40, 41)) / 10f, new Quaternion());
                    }
                }
            }
        }
        GameObject trap = GameObject.Find("Tilemap");
        Tilemap trapTilemap = trap.GetComponent<Tilemap>();
        for (int i = 0; i < hallwayPositions.Length; i++)
        {
            if (hallwaysSpawned[i])
            {
                // The door is the first child of the object instantiated on the hall tile just
                // outside each used opening.
                doors.Add(trapTilemap.GetInstantiatedObject(position + hallwayPositions[i].Value + LevelGeneration.directions[i]).transform.GetChild(0).GetComponent<Door>());
                doors[doors.Count - 1].Close();
            }
        }
        trap.GetComponent<LevelGeneration>().StartRoomEndWait(doors.ToArray(), chest);
    }
}
