/*
 * Once in Awake, shifts this object's x in proportion to how far the screen aspect ratio is from a
 * fixed reference value.
 */
using UnityEngine;

public class InitMenuPosition : MonoBehaviour 
{
    [SerializeField]
    private Position pos;

	// Use this for initialization
	void Awake () 
    {
        float width = Screen.width;
        float height = Screen.height;
		float ratio = width / height;

        // Both positions use the same factor, 1 + (ratio - reference) * 0.83. A ratio 0.5 above
        // the reference gives 1.415, so x = 2 becomes 2.83. Narrower screens pull x toward zero.
        if(ratio != 1.3463541f)
        {
            float multiplay = ratio - 1.3463541f;
			if(pos == Position.Left)
			{
				Vector3 position = this.transform.position;
				position.x = position.x * (1 + multiplay * 0.83f);
				this.transform.position = position;
			}
			else //Right
			{
				Vector3 position = this.transform.position;
				position.x = position.x * (1 + multiplay * 0.83f);
				this.transform.position = position;
			}
        }       
	}
	
    [SerializeField]
    private enum Position
    {
        Left,
        Right
    }
}
