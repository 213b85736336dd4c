/*
 * Animates the winner icons. At step 0 it shows crown crownNum - 1, and at step 10 it decrements
 * each presen entry by one. After that it spaces the listed icons evenly on a circle that grows
 * toward radius 75 while it rotates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Winner : MonoBehaviour
{
    public GameObject[] icon;
    public GameObject[] crown;
    public int crownNum;
    public Sprite[] iconSprite;
    public List<int> presen = new List<int>();
    private int cnt;
    private float theta, dist;

    private void FixedUpdate()
    {
        if (cnt == 0)
        {
            if (crownNum > 0) crown[crownNum - 1].SetActive(true);
        }
        else if (cnt == 10)
        {
            for (int i = 0; i < presen.Count; i++) presen[i]--;
            // With a single entry, all four icons take that sprite and the list becomes 0 to 3, so
            // four copies orbit together.
            if (presen.Count == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    icon[i].GetComponent<Image>().sprite = iconSprite[presen[0]];
                    presen.Add(i);
                }
                presen.RemoveAt(0);
            }
        }
        else if (cnt > 10)
        {
            // Each step moves the radius 6% of the remaining gap toward 75.
            dist = Mathf.Lerp(dist, 75f, 0.06f);
            for (int i = 0; i < presen.Count; i++)
            {
                // Icons sit 360 / n degrees apart around the circle; with four icons, that is 90
                // degrees.
                float x = dist * (float)System.Math.Cos((theta + i * 360f / presen.Count) * System.Math.PI / 180);
                float y = dist * (float)System.Math.Sin((theta + i * 360f / presen.Count) * System.Math.PI / 180);
                icon[presen[i]].transform.localPosition = new Vector3(x, y, 0);
            }
        }
        cnt++;
        // cnt is incremented first, so the divisor is never 0. The angle steps shrink as 600, 300,
        // 200 and so on, so the spin slows down.
        theta += 600f / cnt;
    }
}
