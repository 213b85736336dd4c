/*
 * Builds the end-of-match ranking screen from Main.player and animates it in. Start orders players
 * by score and fills four frames from the highest score down, giving tied players the same rank.
 * It also keeps a copy of each player in display order. FixedUpdate reveals the frames with a
 * sound each, lowest rank first, then shows the statistics and the retry and tweet buttons.
 * OpenStat and CloseStat build and clear a per-player window of presentation groups and card
 * tallies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
    private GameObject[] frame = new GameObject[4];
    private GameObject background;
    private GameObject retry;
    private GameObject tweet;
    private GameObject statWindow;
    private List<GameObject> presen = new List<GameObject>();
    private GameObject firstPick;
    private GameObject allPick;
    private AudioSource audioSource;
    /// <summary>
    /// histogram counts players per score, so scores are expected to lie between 0 and 7; ranking
    /// holds player indices in ascending score order.
    /// </summary>
    private int[] histogram = new int[8];
    private int[] ranking = new int[4];
    private int[] rankNum = new int[4];
    private PlayerInfo[] player = new PlayerInfo[4];

    public Sprite[] frameSprite;
    public Sprite[] iconSprite;
    public Sprite[] charaIconSprite;
    public GameObject[] presenPrefab;
    public AudioClip[] sound;
    private int mode;
    private int cnt;

    private void Start()
    {
        background = transform.Find("BackGround").gameObject;
        retry = transform.Find("Retry").gameObject;
        tweet = transform.Find("Tweet").gameObject;
        statWindow = transform.Find("StatWindow").gameObject;
        firstPick = statWindow.transform.Find("FirstPick").gameObject;
        allPick = statWindow.transform.Find("AllPick").gameObject;
        audioSource = GetComponent<AudioSource>();

        // Scans score values 0, 1, 2 and upward, appending every player who has that score, so
        // tied players keep their player order. The loop ends only once four players are placed.
        for (int i = 0, rank = 0; rank < 4; i++) for (int p = 0; p < Main.player.Length; p++)
            {
                if (Main.player[p].score == i)
                {
                    histogram[i]++;
                    ranking[rank] = p;
                    rank++;
                }
            }
        // Walks scores down from 7 and fills frames 0 to 3 from the top of the ascending ranking.
        // Tied players share a rank, and the next rank then skips by the tie's size. For example,
        // scores 5, 3, 3 and 1 give ranks 1, 2, 2 and 4.
        for (int i = 0, rank = 1, histNum = histogram.Length - 1; histNum >= 0; histNum--)
        {
            string[] rankStr = { "1st.", "2nd.", "3rd.", "4th." };
            for (int j = 0; j < histogram[histNum]; j++)
            {
                frame[i] = transform.Find("Frame" + i).gameObject;
                // Rank 1 takes frameSprite[3] and rank 4 takes frameSprite[0].
                frame[i].GetComponent<Image>().sprite = frameSprite[4 - rank];
                rankNum[3 - i] = rank;
                frame[i].transform.Find("PlayerIcon").gameObject.GetComponent<Image>().sprite = iconSprite[Main.player[ranking[3 - i]].iconId];
                frame[i].transform.Find("PlayerName").gameObject.GetComponent<Text>().text = Main.player[ranking[3 - i]].playerName;
                frame[i].transform.Find("Rank").gameObject.GetComponent<Text>().text = rankStr[rank - 1];
                frame[i].transform.Find("Point").gameObject.GetComponent<Text>().text = Main.player[ranking[3 - i]].score + "点";
                // Stored in display order, so OpenStat's pos is a frame index, not an index into
                // Main.player.
                player[i] = Main.player[ranking[3 - i]];
                i++;
            }
            rank += histogram[histNum];
        }
        string opt;
        switch (Main.myInfo.special)
        {
            case (int)Special.OnPicked:
                opt = "スペシャル: 全員あり";
                break;
            case (int)Special.NoPicked:
                opt = "スペシャル: 全員なし";
                break;
            default:
                opt = "スペシャル: CPUなし";
                break;
        }
        transform.Find("Option").gameObject.GetComponent<Text>().text = opt;
    }

    private void FixedUpdate()
    {
        switch (mode)
        {
            case 0:
                if (cnt % 20 == 19)
                {
                    // At cnt 19, 39, 59 and 79, this moves frames 3, 2, 1 and 0 into the
                    // background's sibling slot and plays sounds 0 to 3, so the first-place frame
                    // comes last.
                    frame[4 - (cnt + 1) / 20].transform.SetSiblingIndex(background.transform.GetSiblingIndex());
                    audioSource.PlayOneShot(sound[(cnt + 1) / 20 - 1]);
                }
                if (cnt == 80)
                {
                    // cnt is reset here and then incremented below, so mode 1 starts counting at
                    // 1.
                    mode = 1;
                    cnt = 0;
                }
                break;
            case 1:
                if (cnt == 40)
                {
                    for (int i = 0; i < frame.Length; i++) frame[i].transform.Find("Statistics").gameObject.SetActive(true);
                    retry.transform.SetSiblingIndex(background.transform.GetSiblingIndex());
                    tweet.transform.SetSiblingIndex(background.transform.GetSiblingIndex());
                    audioSource.PlayOneShot(sound[4]);
                }
                break;
        }
        cnt++;
    }

    public void OpenStat(int pos)
    {
        statWindow.SetActive(true);
        statWindow.transform.SetAsLastSibling();
        statWindow.transform.Find("Message").gameObject.GetComponent<Text>().text = player[pos].playerName + "のプレゼン内容: ";

        //プレゼン内容
        if (player[pos].presen.Count == 0)
        {
            // A player with no presentations gets the single prefab 0, centred.
            GameObject presenObj = Instantiate(presenPrefab[0]);
            // Every instance is added to presen so that CloseStat can destroy it; OpenStat never
            // clears the list itself.
            presen.Add(presenObj);
            presenObj.name = "Presen";
            presenObj.transform.SetParent(statWindow.transform, false);
            presenObj.transform.localPosition = new Vector3(0, 110, 0);
        }
        else
        {
            int num = player[pos].presen.Count;
            for (int i = 0; i < num; i++)
            {
                // A group of fewer than six cards uses the prefab indexed by its size and gets one
                // icon per card; a larger group uses prefab 4 and sets no icons.
                if (player[pos].presen[i].Count < 6)
                {
                    GameObject presenObj = Instantiate(presenPrefab[player[pos].presen[i].Count]);
                    presen.Add(presenObj);
                    presenObj.name = "Presen" + i;
                    presenObj.transform.SetParent(statWindow.transform, false);
                    // Spaces groups 250 apart, centred on 0: three groups sit at x = -250, 0 and
                    // 250.
                    presenObj.transform.localPosition = new Vector3(250 * i - 125 * (num - 1), 110, 0);
                    for (int j = 0; j < player[pos].presen[i].Count; j++)
                    {
                        presenObj.transform.Find("Icon" + j).gameObject.GetComponent<Image>().sprite = charaIconSprite[player[pos].presen[i][j]];
                    }
                }
                else
                {
                    GameObject presenObj = Instantiate(presenPrefab[4]);
                    presen.Add(presenObj);
                    presenObj.name = "Presen" + i;
                    presenObj.transform.SetParent(statWindow.transform, false);
                    presenObj.transform.localPosition = new Vector3(250 * i - 125 * (num - 1), 110, 0);
                }
            }
        }

        //最初に出したカード
        for (int i = 0; i < player[pos].firstCounter.Length; i++)
        {
            // The loop length comes from firstCounter but also indexes playCounter; PlayerInfo
            // creates both with seven slots.
            firstPick.transform.Find("Icon" + i + "/Text").gameObject.GetComponent<Text>().text =
                player[pos].firstCounter[i].ToString();
            allPick.transform.Find("Icon" + i + "/Text").gameObject.GetComponent<Text>().text =
                player[pos].playCounter[i].ToString();
        }
    }

    public void CloseStat()
    {
        // Destroys every object OpenStat created and starts a new list, so the next OpenStat
        // begins empty.
        for (int i = 0; i < presen.Count; i++) Destroy(presen[i]);
        presen = new List<GameObject>();
        statWindow.SetActive(false);
    }
}
