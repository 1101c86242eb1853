// The host's part of the physics (the engine's stand-in only knows the floor): walls and a ceiling that stop the
// robots and a ramp that they slide down. Each sends the hit, as Unity's physics would.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stops each CharacterController 0.3 from the wall's x, on the side it came from, within a band
/// that starts 0.1 below the wall's y. The band follows the wall's current position, so a raised
/// wall no longer blocks robots beneath it.
/// </summary>
public class Wall : MonoBehaviour
{
    public float height = 2.5f;
    private readonly Dictionary<CharacterController, float> lastX = new Dictionary<CharacterController, float>();

    void LateUpdate()
    {
        foreach (CharacterController cc in FindObjectsOfType(typeof(CharacterController)))
        {
            Vector3 p = cc.transform.position;
            float x = transform.position.x;
            // side is +1 if the controller was right of the wall last frame, -1 if it was left,
            // and 0 on its first frame, which never blocks. Example: wall at x 6, last x 5.5, now
            // 5.9 gives side -1 and (5.9 - 6) * -1 = 0.1 < 0.3, so x becomes 5.7.
            int side = lastX.ContainsKey(cc) ? System.Math.Sign(lastX[cc] - x) : 0;
            bool blocks = p.y >= transform.position.y - 0.1f && p.y < transform.position.y + height;
            if (blocks && side != 0 && (p.x - x) * side < 0.3f)
            {
                p.x = x + 0.3f * side;
                cc.transform.position = p;
                cc.Collide(gameObject, new Vector3(side, 0f, 0f), Vector3.zero);
            }
            lastX[cc] = cc.transform.position.x;
        }
    }
}

public class Ramp : MonoBehaviour
{
    public float width = 2f;

    void LateUpdate()
    {
        foreach (CharacterController cc in FindObjectsOfType(typeof(CharacterController)))
            if (Mathf.Abs(cc.transform.position.x - transform.position.x) <= width / 2 && cc.transform.position.y < 0.5f)
                cc.Collide(gameObject, new Vector3(-0.8f, 0.6f, 0f), Vector3.zero);
    }
}

public class Ceiling : MonoBehaviour
{
    public float width = 1.5f;

    void LateUpdate()
    {
        foreach (CharacterController cc in FindObjectsOfType(typeof(CharacterController)))
        {
            Vector3 p = cc.transform.position;
            // A controller whose top (y plus height) passes the ceiling's y while its base is
            // still below it is pushed down; a height of 1.91 under a ceiling at 3 stops at y
            // 1.09.
            if (Mathf.Abs(p.x - transform.position.x) <= width / 2 && p.y + cc.height > transform.position.y && p.y < transform.position.y)
            {
                p.y = transform.position.y - cc.height;
                cc.transform.position = p;
                cc.Collide(gameObject, new Vector3(0f, -1f, 0f), Vector3.zero);
            }
        }
    }
}
