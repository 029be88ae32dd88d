/*
 * A rule tile that matches every occupied neighbor as tileDefault and adds Null and NotNull rule
 * codes for empty and filled cells.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu]
public class TileScript : RuleTile
{
    public bool customField;
    public TileBase tileDefault;
    public class Neighbor : RuleTile.TilingRuleOutput.Neighbor
    {
        public const int Null = 3;
        public const int NotNull = 4;
    }
    public override bool RuleMatch(int neighbor, TileBase tile)
    {
        if (tile != null)
        {
            // Any non-null neighbor becomes tileDefault before both the checks below and the base
            // rules.
            tile = tileDefault;
        }

        switch (neighbor)
        {
            case Neighbor.Null: return tile == null;
            case Neighbor.NotNull: return tile != null;
        }   
        return base.RuleMatch(neighbor, tile);
    }
}
