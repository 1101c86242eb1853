/*
 * Shrinks this camera's viewport once at Start by the screen-safe margin stored under "tvMargin",
 * which defaults to 0 and so leaves the rect unchanged. A target rect is built from the margin,
 * and only the fields enabled by the four adjust flags are copied into the camera.
 */
using UnityEngine;
using System;
[System.Serializable]
public class Cam_AdjustToSafeZone : MonoBehaviour
{
    public bool adjustX = true;
    public bool adjustY = true;
    public bool adjustW = true;
    public bool adjustH = true;
    public bool halfW;
    public bool invertY;

    private float offset;
    private float relativeOffsetW;
    private float relativeOffsetH;
    private Rect newRect;

    public virtual void Start()
    {
        offset = PlayerPrefs.GetFloat("tvMargin", 0);
        // x and y shift by the raw margin, while width and height shrink in proportion to the
        // current size; for example, offset 0.05 on rect (0,0,1,1) gives (0.05,0.05,0.9,0.9), or
        // width 0.95 with halfW.
        relativeOffsetW = offset * camera.rect.width;
        relativeOffsetH = offset * camera.rect.height;
        if (halfW)
            newRect = new Rect(camera.rect.x + offset, camera.rect.y + offset, camera.rect.width - (relativeOffsetW * 1), camera.rect.height - (relativeOffsetH * 2));
        else
            newRect = new Rect(camera.rect.x + offset, camera.rect.y + offset, camera.rect.width - (relativeOffsetW * 2), camera.rect.height - (relativeOffsetH * 2));
        if (invertY)
            newRect.y = camera.rect.y - offset;
        // camera.rect is a struct, so each field is changed on a copy that is then assigned back.
        if (adjustX)
        {
            Rect rect = camera.rect;
            rect.x = newRect.x;
            camera.rect = rect;
        }
        if (adjustY)
        {
            Rect rect = camera.rect;
            rect.y = newRect.y;
            camera.rect = rect;
        }
        if (adjustW)
        {
            Rect rect = camera.rect;
            rect.width = newRect.width;
            camera.rect = rect;
        }
        if (adjustH)
        {
            Rect rect = camera.rect;
            rect.height = newRect.height;
            camera.rect = rect;
        }
    }

    public virtual void Main()
    {
    }
}
