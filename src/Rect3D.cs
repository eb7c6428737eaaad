/*
 * Describes a rectangle of the given size centred on position and turned by rotation, with
 * half-extent vectors along rotation.right() and rotation.up(). Edges, corners and bounds are
 * built from those vectors. Every member recomputes from the three fields, and Translate returns a
 * moved copy rather than changing this one.
 */
using UnityEngine;

/*
 * This struct can be used to setup a transform-aligned rect.
 */
public struct Rect3d
{
    public Quaternion rotation;
    public Vector3 position;
    public Vector2 size;

    public Vector3 extentRight
    {
        get
        {
            return rotation.right() * size.x * 0.5f;
        }
    }

    public Vector3 extentUp
    {
        get
        {
            return rotation.up() * size.y * 0.5f;
        }
    }

    public float xMin
    {
        get
        {
            // Uses only the left edge midpoint, so for a rotated rect this need not be the
            // smallest x of any corner; xMax, yMin and yMax work the same way.
            return (position - (rotation.right() * size.x * 0.5f)).x;
        }
    }

    public float xMax
    {
        get
        {
            return (position + (rotation.right() * size.x * 0.5f)).x;
        }
    }

    public float yMin
    {
        get
        {
            return (position - (rotation.up() * size.y * 0.5f)).y;
        }
    }

    public float yMax
    {
        get
        {
            return (position + (rotation.up() * size.y * 0.5f)).y;
        }
    }

    public Vector3 left
    {
        get
        {
            return position - extentRight;
        }
    }

    public Vector3 right
    {
        get
        {
            return position + extentRight;
        }
    }

    public Vector3 top
    {
        get
        {
            return position + extentUp;
        }
    }

    public Vector3 bottom
    {
        get
        {
            return position - extentUp;
        }
    }

    public Vector3 bottomLeft
    {
        get
        {
            return position - extentRight - extentUp;
        }
    }

    public Vector3 bottomRight
    {
        get
        {
            return position + extentRight - extentUp;
        }
    }

    public Vector3 topLeft
    {
        get
        {
            return position - extentRight + extentUp;
        }
    }

    public Vector3 topRight
    {
        get
        {
            return position + extentRight + extentUp;
        }
    }

    public Vector3[] cornerVerts
    {
        get
        {
            Vector3[] verts = new Vector3[4];
            Vector3 halfRight = rotation.right() * size.x * 0.5f;
            Vector3 halfUp = rotation.up() * size.y * 0.5f;
            // Corners run top-right, bottom-right, bottom-left, top-left in the rect's own right
            // and up axes.
            verts[0] = position + halfRight + halfUp;
            verts[1] = position + halfRight - halfUp;
            verts[2] = position - halfRight - halfUp;
            verts[3] = position - halfRight + halfUp;
            return verts;
        }
    }

    public bool ContainsPoint(Vector3 point)
    {
        // Rotates the point about position by the inverse rotation so the tests below can use an
        // axis-aligned box.
        point -= position;
        point = Quaternion.Inverse(rotation) * point;
        point += position;

        // Absolute sizes keep min below max even when the width or height is negative.
        Vector3 half_width = Vector3.right * Mathf.Abs(size.x) * 0.5f;
        Vector3 half_height = Vector3.up * Mathf.Abs(size.y) * 0.5f;
        Vector3 min = position - half_width - half_height;
        Vector3 max = position + half_width + half_height;

        // Edges count as inside; for example, size (4,2) at the origin with identity rotation
        // accepts the point (2,1).
        if (point.x < min.x)
            return false;
        else if (point.x > max.x)
            return false;
        else if (point.y < min.y)
            return false;
        else if (point.y > max.y)
            return false;

        return true;
    }

    public Rect toRect2d
    {
        get
        {
            // Uses the left and bottom midpoints with the raw size, so it matches the rect only
            // when it is unrotated.
            return new Rect(left.x, bottom.y, size.x, size.y);
        }
    }

    public static Rect3d FromRect(Rect r)
    {
        // The Vector3 size converts to Vector2, dropping its z.
        return new Rect3d { position = new Vector3(r.center.x, r.center.y, 0.0f), size = new Vector3(r.width, r.height, 0.0f) };
    }

    public Rect3d Translate(Vector3 move)
    {
        return new Rect3d { rotation = rotation, size = size, position = position + move };
    }
}
