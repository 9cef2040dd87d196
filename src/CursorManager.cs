/*
 * Hides the system cursor in Awake and again every frame. The static field records the first
 * instance, which is kept across scene loads.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    private static GameObject cursor;
    private void Awake()
    {
        if (cursor == null) {
			cursor = gameObject;
            DontDestroyOnLoad(gameObject);
		} else {
			Destroy(cursor);
		}
        
        Cursor.visible = false;
    }

    private void Update()
    {
        Cursor.visible = false;
    }
}
