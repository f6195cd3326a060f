/*
 * Sizes a chat-bubble UI element to fit its message and places its pointer at one of the bubble's
 * corners. setIdxDirection anchors, offsets and rotates the bubbleIdx transform. setTextMsg and
 * setTextAndAjust first write the message into chatMsg, then read that Text's preferred width and
 * height to resize this object's RectTransform. The text therefore has to be assigned before the
 * preferred sizes are read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatBubble : MonoBehaviour {

    public Text chatMsg;

    /// <summary>
    /// bubbleIdx is the transform that setIdxDirection moves and rotates.
    /// </summary>
    public RectTransform bubbleIdx;
    public RectTransform bubbleTrans;

    /// <summary>
    /// Idx 1-5 picks the pointer's corner anchor, offset and rotation; any other value leaves the
    /// pointer unchanged.
    /// </summary>
    public void setIdxDirection(int idx){
        switch(idx){
            case 1:
                // Equal anchorMin and anchorMax pin the transform to one point, here the top-left
                // corner, so anchoredPosition is an offset from that corner.
                bubbleIdx.anchorMax = new Vector2(0f,1f);
                bubbleIdx.anchorMin = new Vector2(0f,1f);
                bubbleIdx.anchoredPosition = new Vector2(20f,0f);
                bubbleIdx.localEulerAngles = new Vector3(0f,0f,0f);
                break;
            case 2:
                bubbleIdx.anchorMax = new Vector2(0f,0f);
                bubbleIdx.anchorMin = new Vector2(0f,0f);
                bubbleIdx.anchoredPosition = new Vector2(37f,0f);
                // The two bottom-anchored cases (2 and 4) turn the pointer 180 degrees, flipping
                // it relative to the top-anchored cases.
                bubbleIdx.localEulerAngles = new Vector3(0f,0f,180f);
                break;
            case 3:
                bubbleIdx.anchorMax = new Vector2(1f,1f);
                bubbleIdx.anchorMin = new Vector2(1f,1f);
                bubbleIdx.anchoredPosition = new Vector2(-37f,0f);
                bubbleIdx.localEulerAngles = new Vector3(0f,0f,0f);
                break; 
            case 4:
                bubbleIdx.anchorMax = new Vector2(1f,0f);
                bubbleIdx.anchorMin = new Vector2(1f,0f);
                bubbleIdx.anchoredPosition = new Vector2(-20f,0f);
                bubbleIdx.localEulerAngles = new Vector3(0f,0f,180f);
                break;  
            case 5:
                bubbleIdx.anchorMax = new Vector2(0f,1f);
                bubbleIdx.anchorMin = new Vector2(0f,1f);
                bubbleIdx.anchoredPosition = new Vector2(140f,0f); 
                bubbleIdx.localEulerAngles = new Vector3(0f,0f,0f);
                break; 
            default:
                break;     
        }       
    }

    // 设置文本和大小
    public void setTextMsg(string msg){
        chatMsg.text = msg;

        // 改变大小
        RectTransform rt = GetComponent<RectTransform>();
        // Both dimensions start from the current size, so whichever one the branch below does not
        // recompute keeps its value.
        float w = rt.sizeDelta.x;
        float h = rt.sizeDelta.y;
        // Text wider than 280 keeps the width and grows the height to preferredHeight + 10, at
        // least 55; otherwise only the width changes, e.g. preferred 150 gives 170 and preferred
        // 40 gives max(60, 100) = 100.
        if (this.chatMsg.preferredWidth>280){
            h = Mathf.Max(this.chatMsg.preferredHeight + 10, 55f);
        }else{
            w = Mathf.Max(this.chatMsg.preferredWidth + 20, 100);    
        }
        rt.sizeDelta = new Vector2 (w , h);
    }

    // 设置文本并调整大小
    public void setTextAndAjust(string msg){
        chatMsg.text = msg;

        // 改变大小
        RectTransform rt = GetComponent<RectTransform>();
        float w = rt.sizeDelta.x;
        float h = rt.sizeDelta.y;

        // Only the width is ever adjusted here and the height stays as it was, e.g. preferred 200
        // gives 240 and preferred 50 gives max(90, 120) = 120; text at least 280 wide leaves the
        // size unchanged.
        if (this.chatMsg.preferredWidth<280){
             w = Mathf.Max(this.chatMsg.preferredWidth + 40, 120);   
        }

        rt.sizeDelta = new Vector2 (w , h);
    }

}
