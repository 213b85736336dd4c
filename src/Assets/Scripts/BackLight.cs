/*
 * Pulses an Image's alpha from the shared cnt, or after specialAct fades it out over 30 fixed
 * steps and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackLight : MonoBehaviour
{
    //点滅用の時計（Mainが進める）
    public static int cnt;
    public bool specialAct;
    public int specialCnt;

    private void FixedUpdate()
    {
        Image image = GetComponent<Image>();
        Color col = image.color;
        if (specialAct)
        {
            //発動したら一度だけ光って消える
            specialCnt++;
            col.a = 1f - specialCnt / 30f;
            if (specialCnt >= 30) gameObject.SetActive(false);
        }
        else
        {
            // Alpha ranges from 0.2 to 1.0, with one cycle every 50 counts.
            col.a = 0.6f + 0.4f * (float)System.Math.Sin(cnt * System.Math.PI / 25);
        }
        image.color = col;
    }
}
