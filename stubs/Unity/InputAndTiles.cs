// Stand-in for the Unity engine (not Unity's code): the Input System's actions and the tilemap with rule tiles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    /// <summary>
    /// Enabling and disabling are not modelled, so the callbacks run whenever the host fires;
    /// Unity's input actions fire only once they are enabled.
    /// </summary>
    public class InputAction
    {
        public string name;
        public event Action<CallbackContext> started, performed, canceled;
        public InputAction(string name = null) { this.name = name; }

        /// <summary>Host: a press with its value fires started and performed; a zero value (or a button) then fires canceled.</summary>
        public void Fire(object value, bool release)
        {
            if (value != null)
            {
                Call(started, new CallbackContext { phase = InputActionPhase.Started, value = value });
                Call(performed, new CallbackContext { phase = InputActionPhase.Performed, value = value });
            }
            if (release) Call(canceled, new CallbackContext { phase = InputActionPhase.Canceled });
        }

        /// <summary>Each callback runs on its own; one that throws is logged, as the engine's input system does.</summary>
        static void Call(Action<CallbackContext> callbacks, CallbackContext context)
        {
            foreach (Action<CallbackContext> callback in callbacks?.GetInvocationList() ?? new Delegate[0])
                try { callback(context); }
                catch (Exception e) { Debug.LogException(e); }
        }

        public struct CallbackContext
        {
            internal InputActionPhase phase;
            internal object value;
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            /// <summary>
            /// A value of another type gives default here, while Unity throws an
            /// InvalidOperationException when the requested type does not match the control.
            /// </summary>
            public T ReadValue<T>() where T : struct => value is T v ? v : default;
        }
    }

    public class InputActionReference : Object
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action, name = action.name };
    }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : Object { }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public GameObject gameObject;
    }

    public class RuleTile : TileBase
    {
        public GameObject m_DefaultGameObject;
        public List<TilingRule> m_TilingRules = new List<TilingRule>();

        public class TilingRuleOutput
        {
            public GameObject m_GameObject;
            public class Neighbor
            {
                public const int This = 1;
                public const int NotThis = 2;
            }
        }

        public class TilingRule : TilingRuleOutput
        {
            public List<int> m_Neighbors = new List<int>();
            public List<Vector3Int> m_NeighborPositions = new List<Vector3Int>();
        }

        public virtual bool RuleMatch(int neighbor, TileBase other) => neighbor switch
        {
            TilingRuleOutput.Neighbor.This => other == this,
            TilingRuleOutput.Neighbor.NotThis => other != this,
            _ => true
        };

        /// <summary>The game object of the first rule whose neighbours all match, else the default one.</summary>
        internal GameObject ObjectAt(Tilemap map, Vector3Int position)
        {
            // Rules match only in the orientation they are given; Unity's rule tiles can also
            // match rotated or mirrored versions of a rule.
            foreach (TilingRule rule in m_TilingRules)
                if (rule.m_Neighbors.Select((n, i) => RuleMatch(n, map.GetTile(position + rule.m_NeighborPositions[i]))).All(ok => ok))
                    return rule.m_GameObject;
            return m_DefaultGameObject;
        }
    }

    /// <summary>A tilemap on the ground plane: cell (x, y) is centred at (x + 0.5, 0, y + 0.5) times the cell size.</summary>
    public class Tilemap : Behaviour
    {
        public Vector3 cellSize = Vector3.one;
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        readonly Dictionary<Vector3Int, (GameObject prefab, GameObject instance)> objects = new Dictionary<Vector3Int, (GameObject, GameObject)>();

        public IEnumerable<Vector3Int> cells => tiles.Keys;
        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) ? t : null;
        public GameObject GetInstantiatedObject(Vector3Int position) => objects.TryGetValue(position, out var o) ? o.instance : null;
        public Vector3 GetCellCenterWorld(Vector3Int p) => transform.TransformPoint(new Vector3((p.x + 0.5f) * cellSize.x, 0, (p.y + 0.5f) * cellSize.y));

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++) Refresh(position + new Vector3Int(dx, dy));
        }

        void Refresh(Vector3Int position)
        {
            TileBase tile = GetTile(position);
            GameObject wanted = tile is RuleTile rule ? rule.ObjectAt(this, position) : (tile as Tile)?.gameObject;
            objects.TryGetValue(position, out var had);
            if (had.prefab == wanted && (wanted == null || had.instance)) return;
            if (had.instance) Destroy(had.instance);
            objects.Remove(position);
            if (wanted == null) return;
            GameObject made = Instantiate(wanted, transform);
            made.transform.position = GetCellCenterWorld(position) + wanted.transform.localPosition;
            objects[position] = (wanted, made);
        }
    }
}
