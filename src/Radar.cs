/*
 * Draws a radar minimap with the immediate-mode GUI. Start sizes and places the map in a fixed
 * 800x480 layout and computes the scale from that layout to the real screen. Each OnGUI call
 * applies that scale through GUI.matrix, draws the background, then draws a blip for each object
 * tagged enemyTag. Blips are polar offsets from centerObject, turned by its yaw so the map rotates
 * with it. Last, the GUI is rotated about the map centre by the same heading and the compass
 * overlay is drawn on top.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Radar : MonoBehaviour
{
    public enum RadarLocationValues
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        Custom
    }

    public Vector2 blipSize = new Vector2(4f, 4f);
    public Texture radarBackground;
    public Texture compassBackground;
    public Texture blip;
    public Texture blipChasing;
    public Transform centerObject;
    public float mapScale = 0.3f;
    public float mapSizePercent = 15f;
    public RadarLocationValues radarLocation;

    public bool checkAIScript = true;
    public string enemyTag = "Enemy";

    public Vector2 mapCenterCustom = new Vector2(128f, 128f);
    private int sizegui = 1;
    /// <summary>
    /// These form the reference resolution. Every layout value (mapSize, mapCenter,
    /// mapCenterCustom) is in these units.
    /// </summary>
    private int Screen_width = 800;
    private int Screen_height = 480;

    private float mapSize;
    private Vector2 mapCenter;
    private float guiRatioX;
    private float guiRatioY;
    private float sWidth;
    private float sHeight;

    private Vector3 guiScale;
    private void Start()
    {
        SetMapLocation();
        sWidth = Screen.width;
        sHeight = Screen.height;
        // For example, a 1600-pixel-wide screen gives a guiRatioX of 2.
        guiRatioX = sWidth / Screen_width * sizegui;
        guiRatioY = sHeight / Screen_height * sizegui;
        guiScale = new Vector3(guiRatioX, guiRatioY, 1);
        StaticManager.getInstance();
    }

    private void OnGUI()
    {
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, guiScale);
        GUI.DrawTexture(new Rect(mapCenter.x - mapSize / 2, mapCenter.y - mapSize / 2, mapSize, mapSize),
            radarBackground);
        DrawBlipsForEnemies();
        // The pivot must be in screen pixels, so mapCenter is scaled through GUI.matrix first; at
        // 2x, (740, 60) becomes (1480, 120). The rotation only affects drawing after this call, so
        // the background and blips stay unrotated.
        GUIUtility.RotateAroundPivot((-centerObject.eulerAngles.y + 90) % 360, GUI.matrix*mapCenter);
        GUI.DrawTexture(new Rect(mapCenter.x - mapSize / 2, mapCenter.y - mapSize / 2, mapSize, mapSize),
            compassBackground);

    }

    private void DrawBlip(GameObject go, Texture aTexture)
    {
        Vector3 centerObjectPos = centerObject.position;
        Vector3 goPos = go.transform.position;
        float distanceBetween = Vector3.Distance(centerObjectPos, goPos);
        float deltaX = centerObjectPos.x - goPos.x;
        float deltaZ = centerObjectPos.z - goPos.z;
        // The delta points from the enemy to the centre object. For example, an enemy 10 units
        // along +z with yaw 0 gives atan2(0, -10) = 180, so the angle is -90. That yields blip
        // offset (0, -3) at mapScale 0.3, drawn above the centre because GUI y grows downward.
        float angleToRotateAround = Mathf.Atan2(deltaX, deltaZ) * Mathf.Rad2Deg - 270 - centerObject.eulerAngles.y;
        float blipX = distanceBetween * mapScale * Mathf.Cos(angleToRotateAround*Mathf.Deg2Rad);
        float blipY = distanceBetween*mapScale*Mathf.Sin(angleToRotateAround*Mathf.Deg2Rad);
        // With the defaults, the cutoff is 120*2*0.3 = 72 world units.
        if (distanceBetween <= mapSize*2*mapScale)
            GUI.DrawTexture(
                new Rect(mapCenter.x + blipX  - blipSize.x /2, mapCenter.y + blipY  - blipSize.y/2 , blipSize.x, blipSize.y),
                aTexture);
       
    }

    private void DrawBlipsForEnemies()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);
        foreach (GameObject go in enemies)
        {
            Texture aTexture = blip;

            // When the flag is set, every enemy uses blipChasing; otherwise every enemy uses blip.
            if (checkAIScript)
            {
                aTexture = blipChasing;
            }


            DrawBlip(go, aTexture);
        }
    }

    private void SetMapLocation()
    {
        // With the defaults this is 800*15/100 = 120.
        mapSize = Screen_width*mapSizePercent/100;

        // Each preset keeps the map flush with an edge or centre of the 800x480 layout; for
        // example, TopRight with size 120 gives a centre of (740, 60). Custom takes
        // mapCenterCustom as is.
        if (radarLocation == RadarLocationValues.TopLeft)
        {
            mapCenter = new Vector2((mapSize / 2), (mapSize / 2));
        }
        else if (radarLocation == RadarLocationValues.TopCenter)
        {
            mapCenter = new Vector2((Screen_width / 2), (mapSize / 2));
        }
        else if (radarLocation == RadarLocationValues.TopRight)
        {
            mapCenter = new Vector2((Screen_width - (mapSize / 2)), (mapSize / 2));
        }
        else if (radarLocation == RadarLocationValues.MiddleLeft)
        {
            mapCenter = new Vector2((mapSize / 2), (Screen_height / 2));
        }
        else if (radarLocation == RadarLocationValues.MiddleCenter)
        {
            mapCenter = new Vector2((Screen_width / 2), (Screen_height / 2));
        }
        else if (radarLocation == RadarLocationValues.MiddleRight)
        {
            mapCenter = new Vector2((Screen_width - (mapSize / 2)), (Screen_height / 2));
        }
        else if (radarLocation == RadarLocationValues.BottomLeft)
        {
            mapCenter = new Vector2((mapSize / 2), (Screen_height - (mapSize / 2)));
        }
        else if (radarLocation == RadarLocationValues.BottomCenter)
        {
            mapCenter = new Vector2((Screen_width / 2), (Screen_height - (mapSize / 2)));
        }
        else if (radarLocation == RadarLocationValues.BottomRight)
        {
            mapCenter = new Vector2((Screen_width - (mapSize / 2)), (Screen_height - (mapSize / 2)));
        }
        else if (radarLocation == RadarLocationValues.Custom)
        {
            mapCenter = mapCenterCustom;
        }
    }
}
