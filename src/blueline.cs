/*
 * In the editor, outlines in blue every UI graphic that is a raycast target, by joining the four
 * world corners of its RectTransform on each gizmo pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class blueline : MonoBehaviour
{
    void OnDrawGizmos()
    {
        var all = GameObject.FindObjectsOfType<MaskableGraphic>();
        foreach(var one in all){
            if(one.raycastTarget){
                var rect = one.transform as RectTransform;
                rect.GetWorldCorners(fourCorners);
                Gizmos.color = Color.blue;
                for(int i=0;i<4;i++){
                    Gizmos.DrawLine(fourCorners[i],fourCorners[(i+1)%4]);
                }
            }
        }
    }

    /// <summary>
    /// One shared buffer is refilled for each graphic instead of allocating new arrays.
    /// </summary>
    static Vector3[] fourCorners = new Vector3[4];
}
