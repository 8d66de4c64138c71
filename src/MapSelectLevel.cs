/*
 * Scrolls the level map smoothly towards a target position that drags move, and keeps it inside
 * limits worked out from the screen size. Each frame the position eases towards finalPos and is
 * clamped, and the clamp is also written into finalPos so the target never rests past an edge.
 */
using UnityEngine;

public class MapSelectLevel : MonoBehaviour {
    public Vector3 finalPos;
    public Vector3 currentPos;
    public float Drag;

    private float LimitLeft;
    private float LimitRight;
    private float LimitTop;
    private float LimitBotton;

    void Awake()
    {
        finalPos = transform.localPosition;
        currentPos = transform.localPosition;
        float adjustment = UIRoot.GetPixelSizeAdjustment(gameObject);

        // Reduces to x between ±(1280 − half the adjusted screen width) and y between ±(860 − half
        // the adjusted height); an adjusted width of 1136 gives x from −712 to 712.
        LimitLeft = (Screen.width * adjustment) / 2 + 1280 - (Screen.width * adjustment);
        LimitRight = (Screen.width * adjustment) - (Screen.width * adjustment) / 2 - 1280;
        LimitBotton = (Screen.height * adjustment) / 2 + 860 - (Screen.height * adjustment);
        LimitTop = (Screen.height * adjustment) - (Screen.height * adjustment) / 2 - 860;

        //Corregimos el collider del panel LevelSelect
        collider.enabled = false;
        collider.enabled = true;

        CalculatePosition();
    }

	void Update () {
        CalculatePosition();
	}
    private void CalculatePosition()
    {
        // Moves a fraction Drag × deltaTime of the remaining distance each frame: Drag 10 at 30
        // fps covers about a third. A fraction above 1 is clamped by Lerp and snaps to the target.
        transform.localPosition = Vector3.Lerp(currentPos, finalPos, Drag * Time.deltaTime);
        if (transform.localPosition.x > LimitLeft)
        {
            transform.localPosition = new Vector3(LimitLeft, transform.localPosition.y, transform.localPosition.z);
            finalPos = new Vector3(LimitLeft, finalPos.y, finalPos.z);
        }
        if (transform.localPosition.x < LimitRight)
        {
            transform.localPosition = new Vector3(LimitRight, transform.localPosition.y, transform.localPosition.z);
            finalPos = new Vector3(LimitRight, finalPos.y, finalPos.z);
        }
        // Despite the names, LimitTop is the lowest allowed y and LimitBotton the highest.
        if (transform.localPosition.y < LimitTop)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, LimitTop, transform.localPosition.z);
            finalPos = new Vector3(finalPos.x, LimitTop, finalPos.z);
        }
        if (transform.localPosition.y > LimitBotton)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, LimitBotton, transform.localPosition.z);
            finalPos = new Vector3(finalPos.x, LimitBotton, finalPos.z);
        }
        currentPos = transform.localPosition;
    }
	public void OnDrag(Vector2 delta)
    {
        finalPos += new Vector3(delta.x, delta.y, 0f);
	}
}
