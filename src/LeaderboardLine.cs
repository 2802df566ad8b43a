/*
 * Lays out one leaderboard row of three text meshes. The position and the name run rightward from
 * the row's left edge, and the value ends at its right edge, at width. When the name would overlap
 * the value, it is cut with an ellipsis. The setters return this so they can be chained, and
 * SetText runs the layout again each time the strings change.
 */
using UnityEngine;
using RC2;

public class LeaderboardLine : MonoBehaviour
{
    [SerializeField] tk2dTextMesh positionText;
    [SerializeField] tk2dTextMesh nameText;
    [SerializeField] tk2dTextMesh valueText;

    /// <summary>
    /// Row width in local units; the value's right edge sits at this x, and the gizmos mark x = 0
    /// and x = width.
    /// </summary>
    [SerializeField] float width = 6;
    [SerializeField] float spaceBetween = 0.1f;

	void Start ()
    {
        // Left anchors let each measured width push the next text rightward, while the right
        // anchor keeps the value flush with width whatever its length.
        positionText.anchor = TextAnchor.LowerLeft;
        nameText.anchor = TextAnchor.LowerLeft;
        valueText.anchor = TextAnchor.LowerRight;
	}

    void OnDrawGizmos()
    {
        Vector3 left = transform.position;
        left.y += 0.5f;
        Vector3 right = left + Vector3.down;

        Vector3 offset = Vector3.right * width;
        Gizmos.DrawLine(left, right);
        Gizmos.DrawLine(left + offset, right + offset);
    }

    public LeaderboardLine SetColor(Color color)
    {
        positionText.color = color;
        nameText.color = color;
        valueText.color = color;
        return this;
    }

    public LeaderboardLine SetText(int position, string name, string value)
    {
        positionText.text = position + ".";
        nameText.text = name;
        valueText.text = value;

        updatePosition();

        return this;
    }

    public LeaderboardLine SetPosition(float offset)
    {
        gameObject.SetActive(true);
        transform.localPosition = Vector3.down * offset;
        return this;
    }

    /// <summary>
    /// Example with width 6 and spaceBetween 0.1: a position text 0.4 wide puts the name at x =
    /// 0.5, and a name 3.5 wide ends at 4.0. A value 2.5 wide starts at 3.5, so freeSpace is -0.5
    /// and the name is shortened by 0.5.
    /// </summary>
    void updatePosition()
    {
        Vector3 pos;
        float leftX = 0;
        float rightX = width;

        float w;
        w = positionText.GetEstimatedMeshBoundsForString(positionText.text).size.x;
        pos = positionText.transform.localPosition;
        pos.x = leftX;
        positionText.transform.localPosition = pos;
        leftX += spaceBetween + w;

        w = nameText.GetEstimatedMeshBoundsForString(nameText.text).size.x;
        pos = nameText.transform.localPosition;
        pos.x = leftX;
        nameText.transform.localPosition = pos;
        leftX += w;

        pos = valueText.transform.localPosition;
        pos.x = rightX;
        valueText.transform.localPosition = pos;
        rightX -= valueText.GetEstimatedMeshBoundsForString(valueText.text).size.x;

        float freeSpace = rightX - leftX;
        if (freeSpace < 0)
            RC2Utill.SetTextAndPastEllipsis(nameText, -freeSpace, nameText.text);
    }
}
