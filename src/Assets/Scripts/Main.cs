/*
 * Runs a four-seat card game in which one human plays three computer opponents. Each round it
 * deals a 52-card deck, has every seat play one card per turn and passes the remaining hands
 * around the table, for at most ten turns, and it starts new rounds until a seat reaches three
 * points. FixedUpdate drives a tick-based state machine: mode 0 deals, 1 waits for choices, 2
 * resolves wins and abilities, and 3 ends the round. cnt counts ticks within a mode, and proceed
 * pauses the machine while a dialog window is open. Human input arrives through the public
 * methods, and their per-player flags in the shared PlayerInfo array are resolved and cleared in
 * mode 2. Computer seats choose cards and abilities in PickCPU and ActivateJudge, which largely
 * score hypothetical hands by bumping a counter, calling Eval and undoing the bump.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// Start fetches the Note and AudioSource components from the same GameObject, so both must sit
/// beside this one.
/// </summary>
public class Main : MonoBehaviour
{
    /// <summary>
    /// Root UI transform. Start looks up Frame0 to Frame3, Option and BackWindow beneath it, and
    /// card objects and windows are first parented here.
    /// </summary>
    public GameObject parent;
    public GameObject cardPrefab;
    /// <summary>
    /// Text object that shows "Turn n". It is rewritten when a round starts and after every pass.
    /// </summary>
    public GameObject turnNum;
    /// <summary>
    /// Handed to every Card as its deck reference. New card objects are also reparented under it
    /// while they are dealt.
    /// </summary>
    public GameObject deckObj;
    /// <summary>
    /// Shows "× n": the number of created card objects while dealing, then the number of cards left
    /// in the deck after each Draw.
    /// </summary>
    public GameObject deckNum;
    Note note;
    /// <summary>
    /// Rotated each tick toward flowAngle, so it shows the current passing direction.
    /// </summary>
    public GameObject flow;
    /// <summary>
    /// The most recently opened window. ShowWindow reveals it, the vision dialog fills its Card0 to
    /// Card3 images, and winner badges are parented to it.
    /// </summary>
    GameObject window;
    /// <summary>
    /// Indexed by the prefabId given to OpenWindow. This class uses ids 0 through 8.
    /// </summary>
    public GameObject[] windowPrefab;
    public GameObject blank;
    public GameObject winnerPrefab;
    /// <summary>
    /// Indexed by card type. The same index feeds FieldIcon names, counter slots and note.cardName.
    /// </summary>
    public Sprite[] cardSprite;
    /// <summary>
    /// Indexed by PlayerInfo.iconId. Start can produce icon ids up to 19, so the array needs at
    /// least 20 entries.
    /// </summary>
    public Sprite[] iconSprite;
    /// <summary>
    /// Stage images for a pending Temari award. Index 0 is set on activation, and 1 and 2 follow on
    /// later turns.
    /// </summary>
    public Sprite[] watchSprite;
    /// <summary>
    /// Sprite put back on every special slot when a rematch resets the table.
    /// </summary>
    public Sprite empty;
    AudioSource audioSource;
    /// <summary>
    /// Slot 0 plays when dealing starts. Slot 1 plays at the end of a deal, after a pass and on an
    /// ordinary play. Slot 2 plays when a special activates.
    /// </summary>
    public AudioClip[] sound;
    /// <summary>
    /// Indexed by seat 0 to 3. Being static, the array outlives this component and is still
    /// reachable after the Result scene loads.
    /// </summary>
    public static PlayerInfo[] player;
    /// <summary>
    /// True from a Kohaku activation until mode 2 resolves it. While it is set, only players whose
    /// myKohaku is true can be counted as winners.
    /// </summary>
    bool actKohaku;
    /// <summary>
    /// Seat index of the human, found by matching PlayerInfo.playerId in Start. It is not the
    /// PlayerInfo.playerId value itself.
    /// </summary>
    public int playerId;
    /// <summary>
    /// Passing direction. When true, hands move from seat s to seat s+1 mod 4; when false, from s
    /// to s-1.
    /// </summary>
    bool toBelow;
    /// <summary>
    /// Target angle for the flow arrow. Every flip uses z -&gt; 180 - z, so it alternates between 0
    /// and 180.
    /// </summary>
    Vector3 flowAngle;
    /// <summary>
    /// Turn counter within a round. It starts at 1, and a round stops once it reaches 10 or someone
    /// wins.
    /// </summary>
    public int turn;
    /// <summary>
    /// State-machine phase: 0 deal, 1 choose, 2 resolve, 3 round end.
    /// </summary>
    int mode;
    /// <summary>
    /// Ticks since the current mode began. It freezes while proceed is false, because FixedUpdate
    /// returns before the increment.
    /// </summary>
    int cnt;
    /// <summary>
    /// False while a window or pending choice should halt the game. OpenWindow does nothing unless
    /// this is true, and it clears the flag itself.
    /// </summary>
    bool proceed;
    /// <summary>
    /// Computer strategy tier from myInfo. Tier 0 is simplest, tier 1 is greedy on Eval, and 2 or
    /// more adds lookahead on the next player.
    /// </summary>
    int cpuLv;
    /// <summary>
    /// Controls which seats get an ability from their first card. Start turns it into the option
    /// label, and AddNum applies it.
    /// </summary>
    public int specialCond;

    //待機プレイヤーのフレーム
	GameObject[] frame = new GameObject[4];
    //手札光らせる用
    GameObject[] handLight = new GameObject[4];
    //必殺技カード
    GameObject[] special = new GameObject[4];
    //必殺技光らせる用
    GameObject[] specialLight = new GameObject[4];
    //その操作スクリプト
    BackLight[] specialLightScript = new BackLight[4];
    //とけいマーク
    GameObject[] watch = new GameObject[4];
    //山札
    List<int> deck = new List<int>();
    //山札に残るカード
    public int[] deckSort = new int[7];
    //カードのオブジェクト
    List<GameObject> cardList = new List<GameObject>();
    //上がり時の集計用
    List<int> winner = new List<int>();

    public static bool isPC = false;

    //バージョン管理
    public static string versionNo = "1.0.0";

    /// <summary>
    /// Static settings carried into the scene: player name, ids, cpuLv and the special option are
    /// all read in Start.
    /// </summary>
    public static MyInfo myInfo = new MyInfo("NoName", 0);

    /// <summary>
    /// Builds the table once: it caches per-frame UI, seats the human and three random computers in
    /// shuffled seats, and resets the turn state so FixedUpdate starts dealing.
    /// </summary>
    void Start()
    {
		//コンポーネントを取得．
        note = GetComponent<Note>();
        audioSource = GetComponent<AudioSource>();

        //オブジェの取得
        for (int i = 0; i < 4; i++)
        {
            // Each Frame child must contain BackLight, Special, SpecialLight and Watch, and later
            // code also expects PlayerName, PlayerIcon, FieldIcon0 to 6 (each with FieldNum and
            // Lamp), Heart0 to 2 and Special/Lock. A missing one makes Find return null and the
            // access throw.
            frame[i] = parent.transform.Find("Frame" + i).gameObject;
            handLight[i] = frame[i].transform.Find("BackLight").gameObject;
            special[i] = frame[i].transform.Find("Special").gameObject;
            specialLight[i] = frame[i].transform.Find("SpecialLight").gameObject;
            specialLightScript[i] = specialLight[i].GetComponent<BackLight>();
            //特技クリック無効化
            special[i].GetComponent<Image>().raycastTarget = false;
            watch[i] = frame[i].transform.Find("Watch").gameObject;
        }

        //オプション
        cpuLv = myInfo.cpuLv;
        // The switch mirrors AddNum: OnPicked gives every seat an ability, NoPicked gives none,
        // and any other value gives one to the human only.
        specialCond = myInfo.special;
        string opMsg;
        switch (specialCond)
        {
            case (int)Special.OnPicked: opMsg = "スペシャル: 全員あり"; break;
            case (int)Special.NoPicked: opMsg = "スペシャル: 全員なし"; break;
            default: opMsg = "スペシャル: CPUなし"; break;
        }
        parent.transform.Find("Option").gameObject.GetComponent<Text>().text = opMsg;

        // player is rebuilt here, so seat data from a previous scene visit is dropped.
        player = new PlayerInfo[4];
        //乱数で参加者を決定する
        List<PlayerInfo> players = new List<PlayerInfo>();
        // Computer candidates 0 to 6 are removed as they are drawn, so the three opponents never
        // share an index into Title.fanName.
        List<int> cpus = new List<int> { 0, 1, 2, 3, 4, 5, 6 };
        // The human goes in first with isCPU false. The frame passed here is a placeholder that
        // the seating loop overwrites.
        players.Add(new PlayerInfo(myInfo.playerId, myInfo.playerName, myInfo.iconId, false, frame[0]));
        for (int i = 0; i < 3; i++)
        {
            int r = UnityEngine.Random.Range(0, cpus.Count);
            int iconId;
            if (cpus[r] == 0)
            {
                // Candidate 0 gets icon 0 or 7.
                iconId = UnityEngine.Random.Range(0, 2) * 7;
            } else
            {
                // Other candidates pick one of four icon styles. Styles 0 and 1 give style*7+c,
                // and styles 2 and 3 give style+10+2c. For example c=3 with style 3 gives 13+6=19,
                // and c=3 with style 1 gives 10.
                int iconType = UnityEngine.Random.Range(0, 4);
                if (iconType < 2)
                {
                    iconId = iconType * 7 + cpus[r];
                } else
                {
                    iconId = iconType + 10 + cpus[r] * 2;
                }
            }
            // Computer seats all carry playerId 0. The name is "Lv", then cpuLv+1, then the fan
            // name, so cpuLv 1 with candidate 4 reads "Lv2" plus Title.fanName[4].
            PlayerInfo pi = new PlayerInfo(0, "Lv" + (cpuLv + 1) + Title.fanName[cpus[r]], iconId, true, frame[0]);
            players.Add(pi);
            cpus.RemoveAt(r);
        }
        // Seats are filled by repeatedly removing a random entry, which gives a uniform shuffle of
        // the four players.
        for (int i = 0; i < 4; i++)
        {
            int r = UnityEngine.Random.Range(0, players.Count);
            player[i] = players[r];
            // Records which seat the human landed in. Every later human-only branch compares
            // against this seat index.
            if (player[i].playerId == myInfo.playerId)
            {
                playerId = i;
            }
            player[i].frame = frame[i];
            frame[i].transform.Find("PlayerName").gameObject.GetComponent<Text>().text = player[i].playerName;
            frame[i].transform.Find("PlayerIcon").gameObject.GetComponent<Image>().sprite = iconSprite[player[i].iconId];
            players.RemoveAt(r);
        }
        //流れの向き
        flowAngle = Vector3.zero;
        // The first round passes hands toward higher seat numbers. Rematches flip this value
        // together with flowAngle.
        toBelow = true;

        //ターンの計数用
        turn = 1;

        //進行状況
        mode = 0;
        // The game starts in mode 0 at tick 0, so the first FixedUpdate runs the deal's cnt==0
        // setup.
        cnt = 0;

        //trueなら進行，falseなら停止
        proceed = true;
    }

    //定期実行
    void FixedUpdate()
    {
        //流れの向き（アニメーション）
        flow.transform.rotation = Quaternion.Euler(Vector3.Lerp(flow.transform.localEulerAngles, flowAngle, 0.1f));
        //点滅用
        BackLight.cnt++;

        //進行停止
        if (!proceed)
        {
            // The arrow rotation and the BackLight blink counter above still advance while paused.
            // Only the game logic and cnt stop, so timed steps resume from the same tick once
            // proceed returns to true.
            return;
        }

        // Each case acts only on specific cnt values. cnt is incremented once per tick at the
        // bottom, so a value like 25 means 25 ticks after the mode was entered.
        switch (mode)
        {
            //配る
            case 0:
                //開始時のSE
                if (cnt == 0)
                {
                    // Per-round reset on the first tick of dealing: the turn label, the winner
                    // list, and any watch icons left over from a previous round.
                    turnNum.GetComponent<Text>().text = "Turn " + turn;
                    winner = new List<int>();
                    audioSource.PlayOneShot(sound[0]);
                    for (int i = 0; i < player.Length; i++)
                    {
                        watch[i].SetActive(false);
                    }
                }
                //カード1枚ずつ配る
                if (cnt < 26)
                {
                    // Two card objects are created per tick for cnt 0 to 25, which makes 52. Ticks
                    // 26 to 49 do nothing before the deck is shuffled at 50.
                    for (int i = 0; i < 2; i++)
                    {
                        cardList.Add(Instantiate(cardPrefab));
                        // cardList grows in step with cnt, so cnt*2+i is both the list position
                        // and the card id used everywhere else.
                        cardList[cnt * 2 + i].name = "card" + (cnt * 2 + i);
                        cardList[cnt * 2 + i].transform.SetParent(parent.transform, false);
                        // The card is placed at the root's origin first and then reparented to
                        // deckObj keeping its world position, so it starts at the root's centre.
                        cardList[cnt * 2 + i].transform.localPosition = new Vector3(0, 0, 0);
                        cardList[cnt * 2 + i].transform.SetParent(deckObj.transform, true);
                        //カードクリック無効化
                        cardList[cnt * 2 + i].GetComponent<Image>().raycastTarget = false;
                        cardList[cnt * 2 + i].GetComponent<Card>().deck = deckObj;
                        cardList[cnt * 2 + i].GetComponent<Card>().SetArea(0);
                    }
                    deckNum.GetComponent<Text>().text = "× " + cardList.Count;
                }
                //カードオブジェクトの生成 
                else if (cnt == 50)
                {
                    // The deck holds four type-0 cards and eight each of types 1 to 6, 52 cards in
                    // all, which matches the 52 objects just created.
                    List<int> deckList = new List<int>();
                    List<int> deckShuffle = new List<int>();
                    for (int i = 0; i < 4; i++)
                    {
                        deckList.Add(0);
                    }
                    for (int i = 1; i <= 6; i++)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            deckList.Add(i);
                        }
                    }
                    //シャッフル
                    while (deckList.Count > 0)
                    {
                        // Picking a random remaining element and removing it gives a uniform
                        // permutation of deckList.
                        int r = UnityEngine.Random.Range(0, deckList.Count);
                        deckShuffle.Add(deckList[r]);
                        deckList.RemoveAt(r);
                    }
                    for (int i = 0; i < deckShuffle.Count; i++)
                    {
                        // The shuffled type goes onto card i, while deck keeps ids 0 to 51 in
                        // order. The randomness lives in the types, so Draw can always take
                        // deck[0].
                        cardList[i].GetComponent<Card>().SetParam(i, deckShuffle[i], this,note);
                        deck.Add(i);
                    }
                    //山札
                    deckSort = new int[] { 4, 8, 8, 8, 8, 8, 8 };
                    //カードを引く
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            // Each seat draws its four cards in a row, seat 0 first, which leaves
                            // 36 cards in the deck.
                            Draw(i);
                        }
                    }
                    //終了時のSE
                    audioSource.PlayOneShot(sound[1]);
                    //初期化
                    cnt = 0;
                    // cnt is set to 0 and then incremented at the bottom, so mode 1 begins at cnt
                    // 1 and its setup runs 24 ticks later.
                    mode++;
                }
                break;
            //選択
            case 1:
                //表示とかもろもろ
                if (cnt == 25)
                {
                    //固有スキル光らせる
                    specialLight[playerId].SetActive(player[playerId].ability);
                    // Under another player's Mayo effect, the hand is never made clickable. Window
                    // 3 still offers the special when one is available, and window 4 only
                    // announces the random play.
                    if (player[playerId].otherMayo)
                    {
                        if (player[playerId].ability)
                        {
                            OpenWindow(3, "このターン、出すカードはランダムです。スペシャルを発動しますか？");
                        }
                        else
                        {
                            OpenWindow(4, "このターン、出すカードはランダムです。");
                        }
                    }
                    else
                    {
                        // Only the human's current hand cards become clickable. PickAll turns them
                        // off again once a card is chosen.
                        handLight[playerId].SetActive(true);
                        foreach (int i in player[playerId].hand)
                        {
                            cardList[i].GetComponent<Image>().raycastTarget = true;
                        }
                    }
                }

                //決定
                bool isAll = true;
                // played is -1 until PickAll fills it for every seat, so resolution waits here
                // until the human has chosen.
                foreach (PlayerInfo p in player)
                {
                    if (p.played == -1)
                    {
                        isAll = false;
                    }
                }
                if (isAll)
                {
                    // Cards are resolved in seat order. A computer with a pending vision first
                    // places the remaining pair position in myV, then the played one. Pairs are
                    // stored low index first, so removing the higher position first keeps the
                    // lower position valid.
                    for (int p_i = 0; p_i < 4; p_i++)
                    {
                        //ビジョン
                        if (player[p_i].myV.Count > 0 && p_i != playerId)
                        {
                            PickCard(p_i, player[p_i].myV[0]);
                        }

                        PickCard(p_i,player[p_i].played);
                        // Resetting played stops the same choices from being resolved again on the
                        // next tick. Leaving mode 1 happens in AddNum.
                        player[p_i].played = -1;
                    }
                }

                break;
            //上がり判定
            case 2:
                //表示とかもろもろ
                if (cnt == 15)
                {
                    //上がりメッセージ
                    for (int i = 0; i < 4; i++)
                    {
                        // A seat wins when its counters already form a set. During an active
                        // Kohaku turn only the activator can qualify, and several seats can win at
                        // once.
                        List<int> presen = JudgePresen(player[i].counter);
                        if (presen.Count > 0)
                        {
                            if (!actKohaku || player[i].myKohaku)
                            {
                                winner.Add(i);
                            }
                        }
                    }

                    //小悪魔の悪戯を解除する
                    for (int i = 0; i < player.Length; i++)
                    {
                        // Cleared before the ability loop below, so a Mayo resolved this turn sets
                        // otherMayo on the other seats for exactly the following turn.
                        if (player[i].otherMayo)
                        {
                            player[i].otherMayo = false;
                        }
                    }
                    //特技の発動を表示する
                    string spM = "";
                    for(int i = 0; i < player.Length; i++)
                    {
                        // A non-empty spMsg means the seat activated an ability this turn. The
                        // else-if chain below undoes that ability's one-turn effect.
                        if (player[i].spMsg.Length > 0)
                        {
                            spM += player[i].spMsg + "\n";
                            player[i].spMsg = "";

                            //ビジョン
                            if (player[i].myV.Count > 0)
                            {
                                // A vision on a computer seat gets its field adjustment here,
                                // after the cards are revealed. The human's was already applied in
                                // ActivateV.
                                player[i].myV = new List<int>();
                                if(i != playerId)
                                {
                                    FieldV(i);
                                }
                            }
                            //泉谷このみ
                            else if (player[i].myKonomi)
                            {
                                player[i].myKonomi = false; 
                            }
                            //水波くおん
                            else if (player[i].myKohaku)
                            {
                                // Undoes the increment AddNum gave the other seats when this seat
                                // drew Kohaku as its first card, so otherKohaku counts only
                                // opponents' unused Kohaku abilities.
                                actKohaku = false;
                                for(int j = 0; j< player.Length; j++)
                                {
                                    if (j != i)
                                    {
                                        player[j].otherKohaku--;
                                    }
                                    else
                                    {
                                        player[j].myKohaku = false;
                                    }
                                }
                            }
                            //リキエリ
                            else if (player[i].myAmeru)
                            {
                                if(i != playerId)
                                {
                                    // The human's arrow was already flipped in ActivateSpecial. A
                                    // computer's flip is shown only now, while the real direction
                                    // toggles for both.
                                    flowAngle = new Vector3(0, 0, 180 - flowAngle.z);
                                }
                                toBelow = !toBelow;
                                player[i].myAmeru = false;
                            }
                            //はなはな
                            else if (player[i].myHana)
                            {
                                player[i].myHana = false;
                                player[i].myHanaCard = new List<int>();
                            }
                            //小悪魔
                            else if (player[i].myMayo)
                            {
                                // Clearing actParam removes the turn trigger that ActivateJudge
                                // checks for Mayo.
                                player[i].myMayo = false;
                                player[i].actParam = 0;
                                for (int j = 0; j < player.Length; j++)
                                {
                                    if (j != i)
                                    {
                                        player[j].otherMayo = true;
                                    }
                                }
                            }
                        }

                        //超能力少女スキルは最終ターンにはもう使えない
                        if (turn == 2)
                        {
                            // This check runs before turn++, so a Hana ability is locked at the
                            // end of turn 2. That matches ActivateJudge refusing Hana once turn is
                            // past 2.
                            if (player[i].first == (int)Cards.Hana && player[i].ability)
                            {
                                player[i].ability = false;
                                special[i].transform.Find("Lock").gameObject.SetActive(true);
                            }
                        }
                    }

                    //ウィンドウが開く
                    if (spM.Length > 0)
                    {
                        // Drops the trailing newline added after the last message.
                        spM = spM.Substring(0, spM.Length - 1);
                        OpenWindow(1, spM);
                    }
                }
                //表示用
                else if (cnt == 16)
                {
                    for (int i = 0; i < player.Length; i++)
                    {
                        //とけいの処理
                        if (player[i].myTemariTurn > 0)
                        {
                            // myTemariTurn is activation turn + 2. With activation on turn 3, the
                            // stage shown is 3+3-5=1 that turn and 2 on turn 4. On turn 5 the card
                            // is awarded, provided the round goes on.
                            if (player[i].myTemariTurn > turn)
                            {
                                watch[i].GetComponent<Image>().sprite = watchSprite[turn + 3 - player[i].myTemariTurn];
                            }
                            else if (winner.Count == 0 && turn < 10)
                            {
                                 // The awarded card only changes the counter and the label. Its
                                 // lamp is refreshed by the loop that follows.
                                 player[i].counter[player[i].myTemari]++;
                                 watch[i].SetActive(false);
                                 frame[i].transform.Find("FieldIcon" + player[i].myTemari).gameObject.transform.Find("FieldNum").gameObject.GetComponent<Text>().text = player[i].counter[player[i].myTemari] + "";
                                 player[i].myTemari = -1;
                                 player[i].myTemariTurn = -1;
                            }
                        }

                        //表示更新
                        List<int> lamp = JudgeReach(player[i].counter);
                        // Lamps light the types that JudgeReach says are one card from completing
                        // a set.
                        for (int j = 0; j < 7; j++)
                        {
                            frame[i].transform.Find("FieldIcon" + j + "/Lamp").gameObject.SetActive(lamp.IndexOf(j) != -1);
                        }
                    }

                    //続行
                    if (winner.Count == 0 && turn < 10)
                    {
                        //手札を次の人にあげる
                        List<int> hand = DeepCopyList(player[0].hand);
                        // With toBelow, seat 0 takes seat 3's hand, 3 takes 2's, 2 takes 1's, and
                        // 1 takes the saved copy of 0's, so every hand moves to seat+1. Otherwise
                        // each hand moves to seat-1. Copies give each seat its own list.
                        if (toBelow)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                player[(4 - i) % 4].hand = DeepCopyList(player[(3 - i) % 4].hand);
                            }
                            player[1].hand = hand;
                        }
                        else
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                player[i].hand = DeepCopyList(player[(i + 1) % 4].hand);
                            }
                            player[3].hand = hand;
                        }
                        // Passed cards are re-owned, moved under their new frame and re-laid out
                        // as slots 0 to n-1 in hand order.
                        int pl = 0;
                        foreach (PlayerInfo p in player)
                        {
                            int pos = 0;
                            foreach (int i in p.hand)
                            {
                                cardList[i].GetComponent<Card>().SetOwner(pl);
                                cardList[i].transform.SetParent(player[pl].frame.transform, true);
                                cardList[i].GetComponent<Card>().SetArea(1, pos);
                                pos++;
                            }
                            pl++;
                        }

                        //カードを引く
                        for (int i = 0; i < 4; i++)
                        {
                            // One draw per seat brings each hand back to four. Nine passes use
                            // exactly the 36 cards left after the deal, so the deck runs out just
                            // as turn 10 begins.
                            Draw(i);
                        }
                        //RPWのSE
                        audioSource.PlayOneShot(sound[1]);
                        // Counting up after the pass keeps the label and the Temari and Hana turn
                        // checks in step with the next turn.
                        turn++;
                        //ターンが終わったら次は選択
                        mode = 1;
                        cnt = 0;
                        turnNum.GetComponent<Text>().text = "Turn " + turn;
                    }
                    //終わり
                    else
                    {
                        // Reached when someone has won or turn 10 has been resolved.
                        mode = 3;
                        cnt = 0;
                    }
                }
                break;
            //ゲーム終了
            case 3:
                if (cnt == 25)
                {
                    //集計
                    for (int i = 0; i < player.Length; i++)
                    {
                        // Round totals are added to the per-player statistics before the result
                        // window opens.
                        player[i].firstCounter[player[i].first]++;
                        for (int j = 0; j < player[i].counter.Length; j++)
                        {
                            player[i].playCounter[j] += player[i].counter[j];
                        }
                    }

                    if (winner.Count == 0)
                    {
                        OpenWindow(0, "決着がつきませんでした");
                    }
                    else
                    {
                        string winMsg = "";
                        foreach (int i in winner)
                        {
                            if (winMsg.Length > 0)
                            {
                                winMsg += "・";
                            }
                            winMsg += player[i].playerName;
                            //ハートを表示させる
                            for (int j = 0; j <= player[i].counter[(int)Cards.Isebuy]; j++)
                            {
                                // A winner earns 1 + counter[Cards.Isebuy] points. Only Heart0 to
                                // Heart2 exist, so for example score 1 with two Isebuy cards
                                // lights Heart1 and Heart2 and ends at 4.
                                if (player[i].score < 3)
                                {
                                    frame[i].transform.Find("Heart" + player[i].score).gameObject.SetActive(true);
                                }
                                player[i].score++;
                            }
                        }
                        winMsg += "の勝利です";

                        OpenWindow(0, winMsg);

                        //優勝画面の値を作る
                        List<Vector3> pos = new List<Vector3>();
                        // Badge positions for one to four winners, in the window's local space.
                        switch (winner.Count)
                        {
                            case 1:
                                pos.Add(new Vector3(0, -80, 0));
                                break;
                            case 2:
                                pos.Add(new Vector3(-240, -80, 0));
                                pos.Add(new Vector3(240, -80, 0));
                                break;
                            case 3:
                                pos.Add(new Vector3(0, 120, 0));
                                pos.Add(new Vector3(-240, -80 , 0));
                                pos.Add(new Vector3(240, -80, 0));
                                break;
                            case 4:
                                pos.Add(new Vector3(-240, 120, 0));
                                pos.Add(new Vector3(240, 120, 0));
                                pos.Add(new Vector3(-240, -80, 0));
                                pos.Add(new Vector3(240, -80, 0));
                                break;
                        }
                        for (int i = 0; i < winner.Count; i++)
                        {
                            GameObject WO = Instantiate(winnerPrefab);
                            WO.name = "Winner" + i;
                            WO.transform.SetParent(window.transform, false);
                            WO.transform.localPosition = pos[i];
                            List <int> cPresen = JudgePresen(player[winner[i]].counter);
                            // A copy is given to the badge, while the original list is appended to
                            // the player's presen history.
                            WO.GetComponent<Winner>().presen = DeepCopyList(cPresen);
                            WO.GetComponent<Winner>().crownNum = player[winner[i]].counter[(int)Cards.Isebuy];
                            WO.transform.Find("PlayerIcon").GetComponent<Image>().sprite = iconSprite[player[winner[i]].iconId];
                            WO.transform.Find("PlayerName").GetComponent<Text>().text = player[winner[i]].playerName;
                            player[winner[i]].presen.Add(cPresen);
                        }
                    }
                }
                //もう一回
                else if(cnt == 26)
                {
                    // The match continues until any seat reaches three points. Then the Result
                    // scene loads instead.
                    bool isRematch = true;
                    foreach (PlayerInfo pI in player)
                    {
                        if (pI.score >= 3)
                        {
                            isRematch = false;
                        }
                    }
                    if (isRematch)
                    {
                        //配置を入れかえる
                        for (int i = 0; i < 4; i++)
                        {
                            // Resets round state but keeps score and the statistics counters. cnt
                            // 26 runs only after the result window sets proceed back to true.
                            player[i].hand = new List<int>();
                            player[i].counter = new int[7];
                            player[i].first = (int)Cards.None;
                            player[i].ability = false;
                            player[i].otherKohaku = 0;
                            player[i].myTemari = -1;
                            player[i].myTemariTurn = -1;
                            player[i].otherMayo = false;
                            player[i].myHanaCard = new List<int>();
                            special[i].GetComponent<Image>().sprite = empty;
                            special[i].GetComponent<Image>().raycastTarget = false;
                            special[i].transform.Find("Lock").gameObject.SetActive(false);
                            specialLightScript[i].specialAct = false;
                            specialLightScript[i].specialCnt = 0;
                            for (int j = 0; j < 7; j++)
                            {
                                GameObject f = frame[i].transform.Find("FieldIcon" + j).gameObject;
                                f.transform.Find("FieldNum").gameObject.GetComponent<Text>().text = "0";
                                f.transform.Find("Lamp").gameObject.SetActive(false);
                            }
                        }
                        specialLight[playerId].SetActive(false);
                        // Card objects may already be destroyed elsewhere, so null entries are
                        // skipped. The lists are then replaced so card ids restart at 0.
                        foreach (GameObject CO in cardList)
                        {
                            if (CO != null)
                            {
                                Destroy(CO);
                            }
                        }
                        deck = new List<int>();
                        deckSort = new int[7];
                        cardList = new List<GameObject>();
                        // Moves each frame into the sibling slot of its neighbour. When the four
                        // frames sit next to each other as F0 to F3, the toBelow branch leaves
                        // them as F3, F2, F1, F0.
                        if (toBelow)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                frame[i+1].transform.SetSiblingIndex(frame[i].transform.GetSiblingIndex());
                            }
                        }
                        else
                        {
                            for (int i = 3; i > 0; i--)
                            {
                                frame[i-1].transform.SetSiblingIndex(frame[i].transform.GetSiblingIndex());
                            }
                        }
                        // Each rematch reverses the passing direction and its arrow.
                        flowAngle = new Vector3(0, 0, 180 - flowAngle.z);
                        toBelow = !toBelow;

                        // cnt -1 becomes 0 after the increment at the bottom, so mode 0's cnt==0
                        // setup runs on the next tick.
                        turn = 1;
                        mode = 0;
                        //0スキップされないように-1にする
                        cnt = -1;
                    }
                    //試合した後
                    else
                    {
                        // The static player array still holds scores and statistics when the
                        // Result scene loads.
                        SceneManager.LoadScene("Result");
                    }
                }
                break;
        }
        cnt++;
    }

    //カードを引く処理
    void Draw(int i)
    {
        // Takes the top card id from deck, so deck must be non-empty. The new slot index equals
        // the current hand size, which places the card after the existing ones.
        cardList[deck[0]].transform.SetParent(player[i].frame.transform, true);
        cardList[deck[0]].GetComponent<Card>().SetOwner(i);
        cardList[deck[0]].GetComponent<Card>().SetArea(1, player[i].hand.Count);
        player[i].hand.Add(deck[0]);
        // deckSort tracks how many of each type remain undrawn. It starts at {4, 8, 8, 8, 8, 8, 8}
        // and drops by one per draw.
        deckSort[cardList[deck[0]].GetComponent<Card>().GetCardType()]--;
        deck.RemoveAt(0);
        deckNum.GetComponent<Text>().text = "× " + deck.Count;
        //山札表示を更新
        note.UpdateDeckNote();
    }

    //プレイヤーの選択時に呼ぶ
    public bool PickAll(int cardId)
    {
        // Returns false while the game is paused, so clicks under an open window are ignored.
        if (!proceed)
        {
            return false;
        }
        //はなはな
        if (player[playerId].myHana && player[playerId].myHanaCard.Count < 2)
        {
            // On the first click of an active Hana, only the chosen hand position is stored and
            // window 7 asks for the new type. ActivateHana adds the type as the second entry and
            // calls back in, and with two entries this branch is skipped.
            player[playerId].myHanaCard = new List<int> { player[playerId].hand.IndexOf(cardId) };
            proceed = true;
            // proceed is forced true because OpenWindow does nothing while paused. It is set false
            // again so the game stays halted until the window answers. This pattern recurs below.
            OpenWindow(7, "[" + note.cardName[cardList[cardId].GetComponent<Card>().GetCardType()] + "]をどのカードとして出しますか？");
            proceed = false;
            return false;
        }

        handLight[playerId].SetActive(false);
        specialLight[playerId].SetActive(false);
        //クリック無効化
        foreach (int i in player[playerId].hand)
        {
            cardList[i].GetComponent<Image>().raycastTarget = false;
        }

        //決定
        bool isSE = false;
        // Computer seats decide only when the human commits. ActivateSpecialCPU runs first, so
        // flags it sets, such as myV, myAmeru or the Hana conversion, are in place when PickCPU
        // chooses.
        for (int i = 0; i < 4; i++)
        {
            if (player[i].isCPU)
            {
                ActivateSpecialCPU(i);
                player[i].played = PickCPU(i);
                if (player[i].spMsg.Length > 0)
                {
                    isSE = true;
                }
            }
            else
            {
                // The human's played value is a position in the hand, found from the clicked card
                // id.
                player[i].played = player[i].hand.IndexOf(cardId);
            }
        }

        // The special sound plays if any computer activated an ability this turn.
        if (isSE)
        {
            audioSource.PlayOneShot(sound[2]);
        }
        else
        {
            audioSource.PlayOneShot(sound[1]);
        }
        return true;
    }

    void PickCard(int pl,int cardPos)
    {
        // Moves the card to area 2, keyed by its type, removes it from the hand and re-lays the
        // rest as slots 0 to n-1.
        cardList[player[pl].hand[cardPos]].GetComponent<Card>().SetArea(2, cardList[player[pl].hand[cardPos]].GetComponent<Card>().GetCardType());
        player[pl].hand.RemoveAt(cardPos);
        for (int i = 0; i < player[pl].hand.Count; i++)
        {
            cardList[player[pl].hand[i]].GetComponent<Card>().SetArea(1, i);
        }
    }

	//プレイヤーのランダム選択
    public void PickRandom()
    {
        // Chooses a random position in the human's hand and sends that card to area 2 before
        // PickAll records it. proceed is forced true only for the call and is false again
        // afterwards.
        int i = Random.Range(0, player[playerId].hand.Count);
        cardList[player[playerId].hand[i]].GetComponent<Card>().SetArea(2, cardList[player[playerId].hand[i]].GetComponent<Card>().GetCardType());
        proceed = true;
        PickAll(player[playerId].hand[i]);
        proceed = false;
    }

    //集計
    public void AddNum(int pl, int cardType)
    {
        // Adds one card of cardType to a seat's field count and label. The first card sets first
        // and decides whether the seat gets an ability. Once the human's hand is below four, the
        // game moves to resolution.
        player[pl].counter[cardType]++;
        frame[pl].transform.Find("FieldIcon" + cardType).gameObject.transform.Find("FieldNum").gameObject.GetComponent<Text>().text = player[pl].counter[cardType] + "";
        //7の場合は最初の1枚目
        if (player[pl].first == (int)Cards.None)
        {
            player[pl].first = cardType;

            //自分はモードによる
            switch (specialCond)
            {
                // The same rule as the option label in Start. The default case gives only the
                // human seat an ability.
                case (int)Special.OnPicked:
                    player[pl].ability = true;
                    break;
                case (int)Special.NoPicked:
                    player[pl].ability = false;
                    break;
                default:
                    if (pl == playerId)
                    {
                        player[pl].ability = true;
                    } else
                    {
                        player[pl].ability = false;
                    }
                    break;
            }

            // These setups happen when the first card is recorded, even if ability was set false
            // above.
            switch (cardType)
            {
                //水波くおんのみ
                case (int)Cards.Kohaku:
                    // Each other seat's otherKohaku rises by one per opponent whose first card is
                    // Kohaku. EvalWin uses it to discount wins, and mode 2 takes it back after
                    // activation.
                    for (int i = 0; i < player.Length; i++)
                    {
                        if (i != pl)
                        {
                            player[i].otherKohaku++;
                        }
                    }
                    break;
                //超能力少女
                case (int)Cards.Hana:
                    player[pl].actParam = 3;
                    break;
                //小悪魔
                case (int)Cards.Mayo:
                    // Random.Range(3, 6) gives 3, 4 or 5. ActivateJudge fires a tier 1+ Mayo on
                    // the turn equal to this value if it has not fired earlier.
                    player[pl].actParam = Random.Range(3, 6);
                    break;
                default:
                    player[pl].actParam = 0;
                    break;
            }
            // The special slot shows the first card's sprite. Only the human's slot becomes
            // clickable, which lets SpecialWindow receive touches.
            special[pl].GetComponent<Image>().sprite = cardSprite[cardType];
            //自分だけクリックを有効化
            if (pl == playerId)
            {
                special[pl].GetComponent<Image>().raycastTarget = true;
            }
        }

        // Every seat plays one card per turn, so the human's hand dropping from four to three
        // marks the end of card placement.
        if (player[playerId].hand.Count < 4)
        {
            //ターンが終わったら上がり判定
            mode = 2;
            cnt = 0;
        }
    }

    /// <summary>
    /// Returns the hand position a computer seat plays. A pending vision or an active Mayo effect
    /// takes priority, and otherwise the choice follows cpuLv.
    /// </summary>
    int PickCPU(int cpu)
    {
        //ビジョンはフラグを見る
        if (player[cpu].myV.Count > 0)
        {
            // After a vision, myV holds two positions. This returns the first, and mode 1 later
            // resolves the remaining one before the played card.
            int p = player[cpu].myV[0];
            player[cpu].myV.RemoveAt(0);
            return p;
        }

        //小悪魔によるランダム選択
        if (player[cpu].otherMayo)
        {
            return UnityEngine.Random.Range(0,4);
        }

        int pick = 0;
        int max = -1;

        // Counts tied best candidates so ties can be broken uniformly.
        int numPick = 1;
        switch (cpuLv)
        {
            case 0:
                //とりあえず上がり
                for (int i = 0; i < player[cpu].hand.Count; i++)
                {
                    // Tier 0 plays the first card that would complete a set right now. Otherwise
                    // it plays a random position from 0 to 3.
                    player[cpu].counter[cardList[player[cpu].hand[i]].GetComponent<Card>().GetCardType()]++;
                    int presenNum = JudgePresen(player[cpu].counter).Count;
                    player[cpu].counter[cardList[player[cpu].hand[i]].GetComponent<Card>().GetCardType()]--;
                    if (presenNum > 0)
                    {
                        return i;
                    }
                }
                return UnityEngine.Random.Range(0, 4);
               
            case 1:
                for (int i = 0; i < player[cpu].hand.Count; i++)
                {
                    // Tier 1 tries each card, scores the resulting field with Eval and restores
                    // the counter before the next try.
                    player[cpu].counter[cardList[player[cpu].hand[i]].GetComponent<Card>().GetCardType()]++;
                    int value = Eval(player[cpu]);
                    player[cpu].counter[cardList[player[cpu].hand[i]].GetComponent<Card>().GetCardType()]--;
                    if (value > max)
                    {
                        pick = i;
                        max = value;
                        numPick = 1;
                    }
                    else if (value == max)
                    {
                        numPick++;
                        // Reservoir-style tie break. The second tie replaces the pick with chance
                        // 1/2 and the third with 1/3, so each of three tied cards ends up picked
                        // with chance 1/3.
                        if (UnityEngine.Random.value < 1.0f / numPick)
                        {
                            pick = i;
                        }
                    }
                }
                return pick;
            default:
                int[] myScore = new int[player[cpu].hand.Count];
                // nextPl is the seat that receives this hand: seat+1 with toBelow, or seat+3,
                // which is seat-1, otherwise. A pending myAmeru adds 2, so seat 1 with toBelow and
                // Ameru gives (1+1+2)%4=0.
                int nextPl = cpu + 1;
                if (!toBelow)
                {
                    nextPl += 2;
                }
                if (player[cpu].myAmeru)
                {
                    nextPl += 2;
                }
                nextPl %= 4;
                int[] nextScore = new int[player[nextPl].hand.Count];
                for (int i = 0; i < player[cpu].hand.Count; i++)
                {
                    player[cpu].counter[cardList[player[cpu].hand[i]].GetComponent<Card>().GetCardType()]++;
                    myScore[i] = Eval(player[cpu]);
                    player[cpu].counter[cardList[player[cpu].hand[i]].GetComponent<Card>().GetCardType()]--;
                    if (myScore[i] > max)
                    {
                        max = myScore[i];
                    }

                    //勝ちがあるならそれを優先的に取る
                    if (max >= 100)
                    {
                        // Eval returns at least 100 only for an uncontested win (see EvalWin), so
                        // such a card is played at once. Wins discounted by an opponent's Kohaku
                        // stay under 100 and go through the comparison below.
                        return i;
                    }

                    // nextScore[i] is the best Eval the next seat could reach if card i is played.
                    // Each case adds one of the other cards j and one card k from that seat's
                    // current hand to its counters.
                    nextScore[i] = -1;
                    //ランダム選択による暴走を読む
                    for (int j = 0; j < player[cpu].hand.Count; j++)
                    {
                        if (i != j)
                        {
                            //君に決めた
                            player[nextPl].counter[cardList[player[cpu].hand[j]].GetComponent<Card>().GetCardType()]++;
                            for (int k = 0; k < player[cpu].hand.Count; k++)
                            {
                                //君もだ！
                                player[nextPl].counter[cardList[player[nextPl].hand[k]].GetComponent<Card>().GetCardType()]++;
                                int scoreNote = Eval(player[nextPl]);
                                player[nextPl].counter[cardList[player[nextPl].hand[k]].GetComponent<Card>().GetCardType()]--;
                                if (scoreNote > nextScore[i])
                                {
                                    nextScore[i] = scoreNote;
                                }
                            }
                            player[nextPl].counter[cardList[player[cpu].hand[j]].GetComponent<Card>().GetCardType()]--;
                        }
                    }
                }

                // The pick maximises own score minus the next seat's best, with the same uniform
                // tie break as tier 1. Index 0 is the starting candidate.
                max = myScore[0] - nextScore[0];
                for (int i = 1; i < myScore.Length; i++)
                {
                    if (myScore[i] - nextScore[i] > max)
                    {
                        pick = i;
                        max = myScore[i] - nextScore[i];
                        numPick = 1;
                    }
                    else if (myScore[i] - nextScore[i] == max)
                    {
                        numPick++;
                        if (UnityEngine.Random.value < 1.0f / numPick)
                        {
                            pick = i;
                        }
                    }
                }

                return pick;
        }
    }

    /// <summary>
    /// Returns the types forming a winning set: all six types 1 to 6 present, any type with four,
    /// or every type with three when two types have three. Index 0 is never counted.
    /// </summary>
    List<int> JudgePresen(int[] counter)
    {
        List<int> presen = new List<int>();
        int three = 0;
        int typeNum = 0;
        for (int i = 1; i <= 6; i++)
        {
            if (counter[i] >= 1)
            {
                typeNum++;
                if (counter[i] >= 3)
                {
                    three++;
                }
            }
        }
        //オールカードコンプリート
        if (typeNum == 6)
        {
            // Holding at least one of each of the six types returns all six at once.
            return(new List<int> { 1, 2, 3, 4, 5, 6 });
        }
        for (int i = 1; i <= 6; i++)
        {
            // For example counts 3,3,1,0,0,0 for types 1 to 6 give [1, 2], and 4,1,0,0,0,0 give
            // [1].
            if (counter[i] >= 4 || (three>=2 && counter[i]>=3))
            {
                presen.Add(i);
            }
        }

        return presen;
    }

    /// <summary>
    /// Returns the types that would complete a set with one more card. It returns nothing when the
    /// counts already win.
    /// </summary>
    List<int> JudgeReach(int[] counter)
    {
        List<int> reach = new List<int>();
        int reach3 = 0;
        int four = 0;
        int typeNum = 0;
        for (int i = 1; i <= 6; i++)
        {
            if (counter[i] >= 1)
            {
                typeNum++;
                if(counter[i]>= 3)
                {
                    reach3++;
                    reach.Add(i);
                    if (counter[i] >= 4)
                    {
                        four++;
                    }
                }
            }
        }

        // These conditions are exactly the winning tests of JudgePresen.
        if (typeNum == 6 || reach3 >= 2 || four >= 1)
        {
            return new List<int>();
        }
        // With one triple, another triple also wins, so every pair is a reach as well as the
        // triple itself.
        if (reach3 == 1)
        {
            for (int i = 1; i <= 6; i++)
            {
                if (counter[i] == 2)
                {
                    reach.Add(i);
                }
            }
        }
        // With five types present, the missing one completes all six. For example 3,2,1,1,1,0
        // gives [1, 2, 6].
        if (typeNum == 5)
        {
            for (int i = 1; i <= 6; i++)
            {
                if (counter[i] == 0)
                {
                    reach.Add(i);
                }
            }
        }
        return reach;
    }

    //list<int>だけど，配列にしたほうがよかったかもしれん
    List<List<int>> JudgePair(int[] counter, List<int> reach)
    {
        // Lists type pairs {i, j}, with i equal to j allowed, that are not single-card reaches and
        // would complete a set if both were added. Work happens on a copied counter so the
        // caller's counts stay unchanged.
        List<List<int>> pair = new List<List<int>>();
        for (int i = 1; i <= 6;i++)
        {
            if (reach.IndexOf(i) >= 0)
            {
                continue;
            }
            // Starting j at i tries each unordered pair once, including two cards of the same
            // type.
            for (int j = i; j <= 6; j++)
            {
                if (reach.IndexOf(j) >= 0)
                {
                    continue;
                }
                int[] cp = DeepCopyArray(counter);
                cp[i]++;
                cp[j]++;
                if (JudgePresen(cp).Count > 0)
                {
                    pair.Add(new List<int> { i, j });
                }
            }
        }
        return pair;
    }

    /// <summary>
    /// Heuristic value of a seat's current counters, used by both computer routines. A win scores
    /// EvalWin's large values, each reach adds 4, each pair adds 2, and an available ability adds a
    /// bonus by type. Callers bump counters for trial cards before calling.
    /// </summary>
    int Eval(PlayerInfo pl)
    {
        int score = 0;

        //てまりちゃんだけ最初に数えておく
        if (pl.myTemari >= 0)
        {
            // A pending Temari card is counted as if it were already on the field. The no-ability
            // return path below removes it again.
            pl.counter[pl.myTemari]++;
        }

        //上がれるなら，かなりの点を出す
        if (JudgePresen(pl.counter).Count > 0)
        {
            // A win adds 40 to 999 points, far above the usual reach and pair totals. That gap is
            // why callers use thresholds like 40 and 100 as "can win".
            score += EvalWin(pl);
        }

        //小悪魔だけふいんき見るために白猫勘定する
        if (pl.ability && pl.first == (int)Cards.Konomi)
        {
            // With an unused Konomi ability, one extra Konomi card is assumed for the reach and
            // pair count only, and it is removed right after.
            pl.counter[(int)Cards.Konomi]++;
        }

        List<int> reach = JudgeReach(pl.counter);
        List<List<int>> pair = JudgePair(pl.counter, reach);

        //泉谷このみで
        if (pl.ability && pl.first == (int)Cards.Konomi)
        {
            pl.counter[(int)Cards.Konomi]--;
        }

        score += 4 * reach.Count;
        score += 2 * pair.Count;

        // Seats without an ability take no type bonus.
        if (!pl.ability)
        {
            if (pl.myTemari >= 0)
            {
                pl.counter[pl.myTemari]--;
            }
            return score;
        }

        switch (pl.first)
        {
            //フラグ対策
            case (int)Cards.Isebuy:
                //pl.reachListが[4,4]とかだったら[8,8]にしたい
                foreach (List<int> wait in pair)
                {
                    // For each pair wait, EvalWin is added again when the hand already holds the
                    // needed cards: two of one type for a doubled pair, or one of each type
                    // otherwise. This is the kind of pair an Isebuy vision could place.
                    if (wait[0] == wait[1])
                    {
                        if (pl.hand.Count(n => cardList[n].GetComponent<Card>().GetCardType() == wait[0]) >= 2)
                        {
                            score += EvalWin(pl);
                        }
                    }
                    else
                    {
                        if (pl.hand.Count(n => cardList[n].GetComponent<Card>().GetCardType() == wait[0]) >= 1 && pl.hand.Count(n => cardList[n].GetComponent<Card>().GetCardType() == wait[1]) >= 1)
                        {
                            score += EvalWin(pl);
                        }
                    }
                }
                // Isebuy and the default types get a flat +3 for holding an unused ability. Konomi
                // and Kohaku get none.
                score += 3;
                break;
            //みなもは影響しない
            case (int)Cards.Konomi:
                break;
            //基本的に影響しない
            case (int)Cards.Kohaku:
                break;
            //常に自分はリーチになる
            default:
                score += 3;
                break;
        }

        return score;
    }

    /// <summary>
    /// Value of a win for this seat. A win that would lift score + 1 + counter[Cards.Isebuy] to
    /// three or more, which ends the match, scores 999. Under an unresolved opposing Kohaku it
    /// scores 99, and other wins score less.
    /// </summary>
    int EvalWin(PlayerInfo pl)
    {
        //水波くおん対策
        if (pl.otherKohaku > 0)
        {
            //しおやんソング更新
            if (pl.first != (int)Cards.Kohaku || !pl.ability)
            {
                // Applies when an opponent's Kohaku is pending, unless this seat itself holds a
                // usable Kohaku.
                if (pl.score + pl.counter[(int)Cards.Isebuy] >= 2)
                {
                    return 99;
                }
                // For example score 0 with no Isebuy gives 40, and one Isebuy gives 60. 40 is the
                // smallest win value, which is the threshold ActivateJudge tests.
                return 20 * (2 + pl.counter[(int)Cards.Isebuy]);
            }
        }
        // For example score 0 with no Isebuy gives 100. Score 1 with one Isebuy gives 999, since
        // the win would add two points and reach three.
        if (pl.score + pl.counter[(int)Cards.Isebuy] >= 2)
        {
            return 999;
        }
        return 100 * (1 + pl.counter[(int)Cards.Isebuy]);
    }

    //画面のタッチを検知
    public void SpecialWindow(int plId)
    {
        //スペシャルのタッチ
        if (plId != playerId)
        {
            // Only the human's own special slot responds, and only while its light is on and the
            // ability is still unused.
            return;
        }
        if (!specialLight[playerId].activeSelf)
        {
            return;
        }
        if (!player[playerId].ability)
        {
            return;
        }

        //ウィンドウ
        OpenWindow(2, note.abilityName[player[playerId].first] + "を発動します。\nよろしいですか？");
    }

    //スキルを発動
    public void ActivateSpecial()
    {
        // Applies the human's confirmed special. Isebuy and Temari only open a selection window
        // and return, and their ability is consumed later by ActivateV or ActivateTemari.
        switch (player[playerId].first)
        {
            case (int)Cards.Isebuy:
                proceed = true;
                // Under a Mayo effect, Isebuy uses window 6. ActivateV later replaces the chosen
                // position with a random one.
                if (player[playerId].otherMayo)
                {
                    //小悪魔の悪戯
                    OpenWindow(6, "[小悪魔の悪戯]の効果により、\nこのターン[異世界からの召喚]の効果で\n出すカードはランダムです。よろしいですか？");
                } else
                {
                    //異世界からの召還
                    OpenWindow(5, "[異世界からの召喚]の効果で\n出すカードを選んでください。");
                    // The vision window's Card0 to CardN images mirror the hand in slot order, so
                    // the chosen index matches a hand position.
                    for (int i = 0; i < player[playerId].hand.Count; i++)
                    {
                        window.transform.Find("Card" + i).gameObject.GetComponent<Image>().sprite = cardSprite[cardList[player[playerId].hand[i]].GetComponent<Card>().GetCardType()];
                    }
                }
                proceed = false;
                return;
            //泉谷このみ
            case (int)Cards.Konomi:
                // Success chance is turn/10, so turn 3 succeeds with probability 0.3 and turn 10
                // always succeeds.
                player[playerId].myKonomi = UnityEngine.Random.value < turn/10f;
                if (player[playerId].myKonomi)
                {
                    player[playerId].counter[(int)Cards.Konomi]++;

                    //ランプ更新
                    GameObject obj = frame[playerId].transform.Find("FieldIcon" + 1).gameObject;
                    List<int> lamp = JudgeReach(player[playerId].counter);
                    frame[playerId].transform.Find("FieldIcon1/Lamp").gameObject.SetActive(lamp.IndexOf(1) != -1);
                    obj.transform.Find("FieldNum").gameObject.GetComponent<Text>().text = player[playerId].counter[(int)Cards.Konomi] + "";
                    //結果表示はいらんな

                    player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。結果: 成功";
                }
                else
                {
                    player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。結果: 失敗";
                }

                break;
            case (int)Cards.Kohaku:
                // actKohaku limits this turn's winners to Kohaku activators. Mode 2 clears both
                // flags and takes back otherKohaku.
                player[playerId].myKohaku = true;
                actKohaku = true;
                player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。対戦相手の上がりが制限されます。";
                    break;
            //ちりぷくり
            case (int)Cards.Temari:
                proceed = true;
                OpenWindow(8, "[超能力少女の機知]の効果で\n3ターン後に得るカードを選んでください。");
                proceed = false;
                return;
            //リキエリ
            case (int)Cards.Amaru:
                // The human's arrow flips now. toBelow itself is toggled in mode 2, after this
                // turn's cards are played.
                flowAngle = new Vector3(0, 0, 180 - flowAngle.z);
                player[playerId].myAmeru = true;
                player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。流れが逆向きになりました。";
                break;
            //安芸 倫也
            case (int)Cards.Hana:
                //ウィンドウ開けないからメソッドの中で宣言する方針
                player[playerId].myHana = true;
                // Only a flag is set here. The next card click in PickAll opens the type window,
                // and ActivateHana writes the message.
                break;
            //小悪魔
            case (int)Cards.Mayo:
                player[playerId].myMayo = true;
                player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。対戦相手はランダムにカードを出します。";
                break;
        }
            // The ability is consumed and the slot locked for every type that reaches this point.
            player[playerId].ability = false;
        specialLightScript[playerId].specialAct = true;
        special[playerId].transform.Find("Lock").gameObject.SetActive(true);

        //アクションが終わったら待つ
        if (player[playerId].first == (int)Cards.Konomi)
        {
            // A Konomi result always opens a window, combined with the Mayo notice when that
            // effect applies.
            proceed = true;
            //小悪魔
            if (player[playerId].otherMayo)
            {
                OpenWindow(4, "[泉谷このみ]の獲得に"
                    + ((player[playerId].myKonomi) ? "成功":"失敗")
                    + "しました。また、このターン、出すカードはランダムです。");
            } else
            {
                OpenWindow(1, "[泉谷このみ]の獲得に"
                    + ((player[playerId].myKonomi) ? "成功" : "失敗")
                    + "しました。");
            }
            proceed = false;
        }
        else if(player[playerId].otherMayo)
        {
            //小悪魔
            proceed = true;
            // Other types still need a notice under Mayo, because the card will be random and no
            // click is enabled.
            OpenWindow(4, "このターン、出すカードはランダムです。");
            proceed = false;
        }
        else
        {
            // With no window needed, play continues and mode 1 waits for the card click.
            proceed = true;
        }

        audioSource.PlayOneShot(sound[2]);
    }

    /// <summary>
    /// Applies the human's vision: the card at cardPos is set aside at once and recorded in myV.
    /// PickCard in mode 1 skips the human's myV, so this card is not resolved twice.
    /// </summary>
    public void ActivateV(int cardPos)
    {
        // Under a Mayo effect the human's chosen position is replaced by a random one.
        if (player[playerId].otherMayo)
        {
            cardPos = Random.Range(0, player[playerId].hand.Count);
        }
        player[playerId].myV.Add(cardPos);
        cardList[player[playerId].hand[cardPos]].GetComponent<Card>().SetArea(2, cardList[player[playerId].hand[cardPos]].GetComponent<Card>().GetCardType());
        player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。対象: " + note.cardName[cardList[player[playerId].hand[cardPos]].GetComponent<Card>().GetCardType()];
        //手札を更新するのと実際の出すカードは保留
        player[playerId].hand.RemoveAt(cardPos);
        // The remaining cards are re-laid as slots 0 to n-1 after the removal.
        for (int i = 0; i < player[playerId].hand.Count; i++)
        {
            cardList[player[playerId].hand[i]].GetComponent<Card>().SetArea(1, i);
        }
        //フィールド計算
        FieldV(playerId);

        // Consumes the ability, lights the active state and locks the slot, the same as
        // ActivateSpecial.
        player[playerId].ability = false;
        specialLightScript[playerId].specialAct = true;
        special[playerId].transform.Find("Lock").gameObject.SetActive(true);

        //小悪魔
        if (player[playerId].otherMayo)
        {
            proceed = true;
            OpenWindow(4, "このターン、出すカードはランダムです。");
            proceed = false;
        }

        audioSource.PlayOneShot(sound[2]);
    }

    /// <summary>
    /// Settles a vision: one Isebuy is taken off the seat's field count, and a new type-0 card is
    /// created and added to its hand, so the hand keeps its size.
    /// </summary>
    void FieldV(int plId)
    {
        //自分
        player[plId].counter[(int)Cards.Isebuy]--;
        frame[plId].transform.Find("FieldIcon" + 0).gameObject.transform.Find("FieldNum").gameObject.GetComponent<Text>().text = player[plId].counter[(int)Cards.Isebuy] + "";

        //カードを増やす
        cardList.Add(Instantiate(cardPrefab));
        // The new card's id is its position at the end of cardList, continuing after the dealt
        // ids.
        int cardNum = cardList.Count - 1;
        cardList[cardNum].name = "card" + cardNum;
        cardList[cardNum].transform.SetParent(player[plId].frame.transform, false);
        // The card starts at the FieldIcon0 position inside the seat's frame.
        cardList[cardNum].transform.localPosition = player[plId].frame.transform.Find("FieldIcon0").localPosition;
        cardList[cardNum].GetComponent<Card>().deck = deckObj;
        cardList[cardNum].GetComponent<Card>().SetParam(cardNum, 0, this, note);
        cardList[cardNum].GetComponent<Card>().SetOwner(plId);
        cardList[cardNum].GetComponent<Card>().SetArea(1, player[plId].hand.Count);

        player[plId].hand.Add(cardNum);
    }

    /// <summary>
    /// Here cardPos is a card type, not a hand position. It names both the counter to be raised and
    /// the FieldIcon the watch attaches to.
    /// </summary>
    public void ActivateTemari(int cardPos)
    {
        player[playerId].myTemari = cardPos;
        // The award lands in mode 2 of turn + 2 if the round is still going. Activating on turn 9
        // gives 11, which the round never reaches.
        player[playerId].myTemariTurn = turn + 2;
        player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。対象: " + note.cardName[cardPos];

        player[playerId].ability = false;
        specialLightScript[playerId].specialAct = true;
        special[playerId].transform.Find("Lock").gameObject.SetActive(true);

        //時計を有効化する
        watch[playerId].SetActive(true);
        watch[playerId].GetComponent<Image>().sprite = watchSprite[0];
        // The watch sits 30 units right of and above the target type's field icon.
        Vector3 w = frame[playerId].transform.Find("FieldIcon" + cardPos).localPosition;
        w += new Vector3(30, 30, 0);
        watch[playerId].transform.localPosition = w;

        //小悪魔
        proceed = true;
        // Play continues unless a Mayo effect needs its notice window, which then pauses the game.
        if (player[playerId].otherMayo)
        {
            OpenWindow(4, "このターン、出すカードはランダムです。");
            proceed = false;
        }

        audioSource.PlayOneShot(sound[2]);
    }

    /// <summary>
    /// Second step of a human Hana: cardPos is the new type, from 0 to 6, or a random type under
    /// Mayo. myHanaCard[0] is the hand position chosen earlier, and that card is converted, shown
    /// and played.
    /// </summary>
    public void ActivateHana(int cardPos)
    {
        if (player[playerId].otherMayo)
        {
            cardPos = Random.Range(0, 7);
        }
        player[playerId].myHanaCard.Add(cardPos);
        player[playerId].spMsg = player[playerId].playerName + "が" + note.abilityName[player[playerId].first] + "を発動しました。"
            + "[" + note.cardName[cardList[player[playerId].hand[player[playerId].myHanaCard[0]]].GetComponent<Card>().GetCardType()] + "]"
            + "が[" + note.cardName[cardPos] + "]になりました。";
        // The card's type is changed before it reaches area 2, so it is counted as the new type.
        cardList[player[playerId].hand[player[playerId].myHanaCard[0]]].GetComponent<Card>().SetCardType(cardPos);
        cardList[player[playerId].hand[player[playerId].myHanaCard[0]]].GetComponent<Card>().SetArea
            (2, cardPos);
        cardList[player[playerId].hand[player[playerId].myHanaCard[0]]].GetComponent<Image>().sprite = cardSprite[cardPos];
        cardList[player[playerId].hand[player[playerId].myHanaCard[0]]].GetComponent<Image>().raycastTarget = false;

        // myHanaCard now has two entries, so PickAll skips the Hana prompt and carries out the
        // normal picks for all seats.
        proceed = true;
        PickAll(player[playerId].hand[player[playerId].myHanaCard[0]]);
    }

    /// <summary>
    /// Runs a computer seat's special when it still has one and ActivateJudge approves. The judge
    /// also prepares choices that some types need, such as myV, myTemari or the Hana conversion.
    /// </summary>
    public void ActivateSpecialCPU(int plId)
    {
        if (!player[plId].ability)
        {
            return;
        }
        // The computer Isebuy and Hana effects are fully applied inside ActivateJudge, which is
        // why the switch below has no cases for them.
        if (!ActivateJudge(plId))
        {
            return;
        }
        switch (player[plId].first)
        {
            //泉谷このみ
            case (int)Cards.Konomi:
                // Same success chance as the human's Konomi: turn/10.
                player[plId].myKonomi = UnityEngine.Random.value < turn / 10f;
                if (player[plId].myKonomi)
                {
                    player[plId].counter[(int)Cards.Konomi]++;

                    //ランプ更新
                    GameObject obj = frame[plId].transform.Find("FieldIcon" + 1).gameObject;
                    List<int> lamp = JudgeReach(player[plId].counter);
                    frame[plId].transform.Find("FieldIcon1/Lamp").gameObject.SetActive(lamp.IndexOf(1) != -1);
                    obj.transform.Find("FieldNum").gameObject.GetComponent<Text>().text = player[plId].counter[(int)Cards.Konomi] + "";
                    //結果表示はいらんな

                    player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。結果: 成功";
                }
                else
                {
                    player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。結果: 失敗";
                }

                break;
            case (int)Cards.Kohaku:
                player[plId].myKohaku = true;
                actKohaku = true;
                player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。対戦相手の上がりが制限されます。";
                break;
            //ちりぷくり
            case (int)Cards.Temari:
                // myTemari and myTemariTurn were set by ActivateJudge, so only the watch display
                // and the message are needed here.
                watch[plId].SetActive(true);
                watch[plId].GetComponent<Image>().sprite = watchSprite[0];
                Vector3 w = frame[plId].transform.Find("FieldIcon" + player[plId].myTemari).localPosition;
                w += new Vector3(30, 30, 0);
                watch[plId].transform.localPosition = w;
                player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。対象: " + note.cardName[player[plId].myTemari];
                break;
            //リキエリ
            case (int)Cards.Amaru:
                // Only the flag is set. PickCPU reads it to predict the receiving seat, and mode 2
                // toggles the passing direction and the arrow.
                player[plId].myAmeru = true;
                player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。流れが逆向きになりました。";
                break;
            //小悪魔
            case (int)Cards.Mayo:
                player[plId].myMayo = true;
                player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。対戦相手はランダムにカードを出します。";
                break;
            //異世界から来た召喚者，安芸 倫也は判定時に処理済み
            default:
                break;
        }
        // Unlike the human path, the special and its light are forced active, so the other seats
        // see the computer's activation.
        player[plId].ability = false;
        special[plId].SetActive(true);
        specialLight[plId].SetActive(true);
        specialLightScript[plId].specialAct = true;
        special[plId].transform.Find("Lock").gameObject.SetActive(true);
    }

    /// <summary>
    /// Decides whether a computer seat activates its special this turn. cardPair lists all six
    /// pairs of positions in a four-card hand. Tier 0 uses simple rules and chance, and higher
    /// tiers simulate outcomes with Eval.
    /// </summary>
    bool ActivateJudge(int plId)
    {
        bool isAct = false;
        int[,] cardPair = new int[,] { { 0, 1 }, { 0, 2 }, { 0, 3 }, { 1, 2 }, { 1, 3 }, { 2, 3 } };
        // Tier 0 rules.
        if (cpuLv == 0)
        {
            //水波くおんが出されたら発動
            if (player[plId].first == (int)Cards.Kohaku)
            {
                // A tier 0 Kohaku fires when any seat, itself included, has a card whose play
                // scores at least 40, the lowest win value.
                for (int pl = 0; pl < player.Length; pl++)
                {
                    for (int i = 0; i < player[pl].hand.Count; i++)
                    {
                        player[pl].counter[cardList[player[pl].hand[i]].GetComponent<Card>().GetCardType()]++;
                        int value = Eval(player[pl]);
                        player[pl].counter[cardList[player[pl].hand[i]].GetComponent<Card>().GetCardType()]--;
                        if (value >= 40)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            //必殺技即反応
            else if(player[plId].first != (int)Cards.Temari && player[plId].first != (int)Cards.Hana)
            {
                // Other tier 0 types, apart from Temari and Hana, hold back when the seat can
                // already win with one card.
                for (int i = 0; i < player[plId].hand.Count; i++)
                {
                    player[plId].counter[cardList[player[plId].hand[i]].GetComponent<Card>().GetCardType()]++;
                    int presenNum = JudgePresen(player[plId].counter).Count;
                    player[plId].counter[cardList[player[plId].hand[i]].GetComponent<Card>().GetCardType()]--;
                    if (presenNum >= 1)
                    {
                        return false;
                    }
                }
            }

            // Then they fire with chance 0.4. Temari and Hana always go ahead.
            bool isGo = Random.value < 0.4f;
            //超能力少女たちは必ず発動
            if (player[plId].first == (int)Cards.Temari || player[plId].first == (int)Cards.Hana)
            {
                isGo = true;
            }
            if (isGo)
            {
                if (player[plId].first == (int)Cards.Isebuy)
                {
                    // A tier 0 vision takes a random position pair.
                    int r = UnityEngine.Random.Range(0, 6);
                    player[plId].myV.Add(cardPair[r, 0]);
                    player[plId].myV.Add(cardPair[r, 1]);
                    player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。対象: "
                    + note.cardName[cardList[player[plId].hand[cardPair[r, 0]]].GetComponent<Card>().GetCardType()];
                }
                else if (player[plId].first == (int)Cards.Temari)
                {
                    // Random.Range(0, 6) gives 0 to 5, and values at or above Temari's index shift
                    // up by one. The result is any type from 0 to 6 except Temari's own.
                    int r = UnityEngine.Random.Range(0, 6);
                    if (r >= (int)Cards.Temari)
                    {
                        r++;
                    }
                    player[plId].myTemari = r;
                    player[plId].myTemariTurn = turn + 2;
                }
                else if (player[plId].first == (int)Cards.Hana)
                {
                    // Hana can no longer be used after turn 2, the same cutoff mode 2 applies to
                    // the human. A random hand position is converted.
                    if (turn > 2)
                    {
                        return false;
                    }
                    int r = UnityEngine.Random.Range(0, 4);
                    player[plId].myHanaCard.Add(r);
                    player[plId].myHanaCard.Add((int)Cards.Hana);
                    player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。"
                        + "[" + note.cardName[cardList[player[plId].hand[player[plId].myHanaCard[0]]].GetComponent<Card>().GetCardType()] + "]"
                        + "が[" + note.cardName[(int)Cards.Hana] + "]になりました。";
                    cardList[player[plId].hand[player[plId].myHanaCard[0]]].GetComponent<Card>().SetCardType((int)Cards.Hana);
                    cardList[player[plId].hand[player[plId].myHanaCard[0]]].GetComponent<Image>().sprite = cardSprite[(int)Cards.Hana];
                }
            }
            return isGo;
        } else
        {
            // Four entries each, one per seat or one per hand slot depending on the case. Entries
            // start at 0.
            int[] myScore = new int[4];
            int[] nextScore = new int[4];
            switch (player[plId].first)
            {
                //異世界から来た召喚者
                //計算負荷かかるけど手札4枚で済んでよかった...
                case (int)Cards.Isebuy:
                    // Isebuy: the best score from placing a pair of hand cards is compared with
                    // the best score from one card.
                    int maxScore = 0;
                    int maxCT = 0;
                    for (int j = 0; j < cardPair.GetLength(0); j++)
                    {
                        player[plId].counter[cardList[player[plId].hand[cardPair[j, 0]]].GetComponent<Card>().GetCardType()]++;
                        player[plId].counter[cardList[player[plId].hand[cardPair[j, 1]]].GetComponent<Card>().GetCardType()]++;
                        int value = Eval(player[plId]);
                        player[plId].counter[cardList[player[plId].hand[cardPair[j, 1]]].GetComponent<Card>().GetCardType()]--;
                        player[plId].counter[cardList[player[plId].hand[cardPair[j, 0]]].GetComponent<Card>().GetCardType()]--;

                        if (value > maxScore)
                        {
                            maxScore = value;
                            maxCT = j;
                        }
                    }
                    int maxAloneScore = 0;
                    for (int j = 0; j < player[plId].hand.Count; j++ )
                    {
                        player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]++;
                        int value = Eval(player[plId]);
                        player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]--;
                        
                        if (value > maxAloneScore)
                        {
                            maxAloneScore = value;
                        }
                    }
                    //ペアを2つ出した方が4点以上強かったらビジョンを発動する
                    if (maxScore >= maxAloneScore + 4)
                    {
                        // The vision fires only when the best pair beats the best single card by
                        // at least 4. For example a pair scoring 12 against a single scoring 7
                        // fires.
                        player[plId].myV.Add(cardPair[maxCT, 0]);
                        player[plId].myV.Add(cardPair[maxCT, 1]);
                        player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。対象: "
                        + note.cardName[cardList[player[plId].hand[cardPair[maxCT, 0]]].GetComponent<Card>().GetCardType()];
                        return true;
                    }
                    break;
                //みなもの場合
                case (int)Cards.Konomi:
                    // Konomi: each seat's best one-card score is computed, the deciding seat with
                    // an extra Konomi assumed. The ability fires if any seat reaches 40.
                    for (int j = 0; j < player.Length; j++)
                    {
                        if (j == plId)
                        {
                            player[j].counter[(int)Cards.Konomi]++;
                        }
                        for (int i = 0; i < player[j].hand.Count; i++)
                        {
                            player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]++;
                            int val = Eval(player[j]);
                            player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]--;
                            if (val > myScore[j])
                            {
                                myScore[j] = val;
                            }
                        }
                        if (j == plId)
                        {
                            player[j].counter[(int)Cards.Konomi]--;
                        }
                    }
                    for (int j = 0; j < player.Length; j++)
                    {
                        //誰かが上がれそうなら発動
                        if (myScore[j] >= 40)
                        {
                            return true;
                        }
                    }
                    break;
                //水波くおん
                case (int)Cards.Kohaku:
                    // Kohaku fires when this seat can win next card.
                    for (int i = 0; i < player[plId].hand.Count; i++)
                    {
                        player[plId].counter[cardList[player[plId].hand[i]].GetComponent<Card>().GetCardType()]++;
                        int val = Eval(player[plId]);
                        player[plId].counter[cardList[player[plId].hand[i]].GetComponent<Card>().GetCardType()]--;
                        if (val >= 40)
                        {
                            return true;
                        }
                    }
                    bool isRed = false;
                    for (int j = 0; j < player.Length; j++)
                    {
                        if (j == plId)
                        {
                            for (int i = 0; i < player[j].hand.Count; i++)
                            {
                                player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]++;
                                int val = Eval(player[j]);
                                player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]--;
                                if (val >= 40)
                                {
                                    isRed = true;
                                }
                            }
                        }
                    }
                    if(cpuLv < 2 || !isRed)
                    {
                        return isRed;
                    }
                    // tIndex is the seat that passes its hand to this one: seat+3 with toBelow, or
                    // seat+5, which is seat+1, otherwise.
                    int tIndex = plId + 3;
                    if (!toBelow)
                    {
                        tIndex += 2;
                    }
                    tIndex %= 4;
                    //異世界から来た召喚者の発動チェック
                    for (int i = 0; i < player[tIndex].hand.Count; i++)
                    {
                        // Each card of the incoming hand is paired with each own card. If any
                        // combination scores at least 40, isAct is set and returned after the
                        // switch.
                        player[plId].counter[cardList[player[tIndex].hand[i]].GetComponent<Card>().GetCardType()]++;
                        for (int j = 0; j < player[plId].hand.Count; j++)
                        {
                            player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]++;
                            int val = Eval(player[plId]);
                            player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]--;
                            if (val >= 40)
                            {
                                isAct = true;
                            }
                        }
                        player[plId].counter[cardList[player[tIndex].hand[i]].GetComponent<Card>().GetCardType()]--;
                    }
                    break;
                //ちりぷくり
                case (int)Cards.Temari:
                    //ランダムで選ぶ
                    int rand = UnityEngine.Random.Range(0, 5) + 1;
                    // Range(0, 5)+1 gives 1 to 5, and values at or above Temari's index shift up
                    // by one. Higher tiers therefore pick any type from 1 to 6 except Temari's
                    // own, never type 0.
                    if (rand >= (int)Cards.Temari)
                    {
                        rand++;
                    }
                    player[plId].myTemari = rand;
                    player[plId].myTemariTurn = turn + 2;
                    return true;
                //リキエリ
                case (int)Cards.Amaru:
                    // Amaru first scans reaches: for every seat and every card it could play, it
                    // finds the types that would then complete a set.
                    for (int j = 0; j < player.Length; j++)
                    {
                        for (int i = 0; i < player[j].hand.Count; i++)
                        {
                            player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]++;
                            List<int> reach = JudgeReach(player[j].counter);
                            player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]--;

                            //自分がリーチの場合，次の人の手札にあれば発動
                            if (j == plId)
                            {
                                // For the deciding seat, it fires when the seat that will receive
                                // this hand holds a type this seat needs.
                                int nextPlNo = j + 1;
                                if (!toBelow)
                                {
                                    nextPlNo += 2;
                                }
                                nextPlNo %= 4;
                                foreach (int r in reach)
                                {
                                    if (player[nextPlNo].hand.Count(n => cardList[n].GetComponent<Card>().GetCardType() == r) >= 1)
                                    {
                                        return true;
                                    }
                                }
                            }
                            //他の人がリーチの場合，前の人の手札にあれば発動
                            else
                            {
                                // For any other seat j, it fires when the seat that passes to j
                                // holds a type j needs.
                                int nextPlNo = j + 3;
                                if (!toBelow)
                                {
                                    nextPlNo += 2;
                                }
                                nextPlNo %= 4;
                                foreach (int r in reach)
                                {
                                    if (player[nextPlNo].hand.Count(n => cardList[n].GetComponent<Card>().GetCardType() == r) >= 1)
                                    {
                                        return true;
                                    }
                                }

                            }
                        }
                    }

                    //少し先の状況を現段階で見て反転させる
                    int pl1 = plId + 1;
                    // pl2 is the seat that currently passes to this one, and pl1 is the seat that
                    // would pass to it if the direction flipped. myScore[i] scores receiving pl2's
                    // card i, and nextScore[i] scores receiving pl1's card i, each combined with
                    // the seat's own best play.
                    int pl2 = plId + 3;
                    if (!toBelow)
                    {
                        pl1 += 2;
                        pl2 += 2;
                    }
                    pl1 %= 4;
                    pl2 %= 4;

                    // The loop covers four slots and indexes the pl1 and pl2 hands directly, so
                    // both hands must hold at least four cards.
                    for (int i = 0; i < nextScore.Length; i++)
                    {
                        player[plId].counter[cardList[player[pl1].hand[i]].GetComponent<Card>().GetCardType()]++;
                        //次の人の手札
                        for (int j = 0; j < player[plId].hand.Count; j++)
                        {
                            player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]++;
                            int value = Eval(player[plId]);
                            player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]--;
                            if (value > nextScore[i])
                            {
                                nextScore[i] = value;
                            }
                        }
                        player[plId].counter[cardList[player[pl1].hand[i]].GetComponent<Card>().GetCardType()]--;

                        player[plId].counter[cardList[player[pl2].hand[i]].GetComponent<Card>().GetCardType()]++;
                        //前の人の手札
                        for (int j = 0; j < player[plId].hand.Count; j++)
                        {
                            player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]++;
                            int value = Eval(player[plId]);
                            player[plId].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]--;
                            if (value > myScore[i])
                            {
                                myScore[i] = value;
                            }
                        }
                        player[plId].counter[cardList[player[pl2].hand[i]].GetComponent<Card>().GetCardType()]--;

                        // Finds the highest and second-highest entries of each array.
                        int myMax = myScore[0];
                        int nextMax = nextScore[0];
                        int myMax2 = 0;
                        int nextMax2 = 0;
                        for (int j = 1; j < myScore.Length; j++)
                        {
                            if (myScore[j] > myMax)
                            {
                                myMax2 = myMax;
                                myMax = myScore[j];
                            }
                            else if (myScore[j] > myMax2)
                            {
                                myMax2 = myScore[j];
                            }
                            if (nextScore[j] > nextMax)
                            {
                                nextMax2 = nextMax;
                                nextMax = nextScore[j];
                            }
                            else if (nextScore[j] > nextMax2)
                            {
                                nextMax2 = nextScore[j];
                            }
                        }

                        //枯れてるときは発動する
                        if (nextMax2 > myMax2)
                        {
                            // Fires when the second-best reversed prospect beats the second-best
                            // current one.
                            return true;
                        }
                    }
                    break;
                //安芸 倫也
                case (int)Cards.Hana:
                    int target;
                    int[] targetScore;
                    int maxNote = 0;
                    // Tier 1+ Hana follows the same turn-2 cutoff.
                    if (turn > 2)
                    {
                        return false;
                    }
                    // target is the seat that receives this hand: seat+1 with toBelow, otherwise
                    // seat+3.
                    if (!toBelow)
                    {
                        target = plId + 3;
                    } else
                    {
                        target = plId + 1;
                    }
                    target %= 4;

                    //score[i]を含まない点と含んだ点のmaxを比較する方針にした
                    targetScore = new int[player[target].hand.Count];
                    // targetScore[i] is the target's best Eval if position i is held back. Each
                    // case tries one of this seat's other cards j together with one card x from
                    // the target's current hand.
                    for (int i = 0; i < player[plId].hand.Count; i ++)
                    {
                        targetScore[i] = -1;
                        for (int j = 0; j < player[plId].hand.Count; j++)
                        {
                            if (i != j)
                            {
                                //君が決めた
                                player[target].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]++;
                                for (int x = 0; x < player[plId].hand.Count; x ++)
                                {
                                    player[target].counter[cardList[player[target].hand[x]].GetComponent<Card>().GetCardType()]++;
                                    int value = Eval(player[target]);
                                    player[target].counter[cardList[player[target].hand[x]].GetComponent<Card>().GetCardType()]--;
                                    if (value > targetScore[i])
                                    {
                                        targetScore[i] = value;
                                    }
                                }
                                player[target].counter[cardList[player[plId].hand[j]].GetComponent<Card>().GetCardType()]--;
                            }
                        }
                    }
                    // maxNote becomes the first position with the highest targetScore, and that
                    // card is converted to Hana.
                    for (int i = 1; i < targetScore.Length; i ++)
                    {
                        if (targetScore[i] > targetScore[maxNote])
                        {
                            maxNote = i;
                        }
                    }
                    // Entry 0 is the hand position and entry 1 the new type, the same layout as
                    // the human's myHanaCard.
                    player[plId].myHanaCard.Add(maxNote);
                    player[plId].myHanaCard.Add((int)Cards.Hana);
                    player[plId].spMsg = player[plId].playerName + "が" + note.abilityName[player[plId].first] + "を発動しました。"
                        + "[" + note.cardName[cardList[player[plId].hand[player[plId].myHanaCard[0]]].GetComponent<Card>().GetCardType()] + "]"
                        + "が[" + note.cardName[(int)Cards.Hana] + "]になりました。";
                    cardList[player[plId].hand[player[plId].myHanaCard[0]]].GetComponent<Card>().SetCardType((int)Cards.Hana);
                    cardList[player[plId].hand[player[plId].myHanaCard[0]]].GetComponent<Image>().sprite = cardSprite[(int)Cards.Hana];
                    return true;
                //小悪魔
                case (int)Cards.Mayo:
                    //ターンが切れる場合は，2回目以降の場合とする
                    if (player[plId].actParam == turn)
                    {
                        // actParam (3 to 5, from AddNum) equal to the current turn forces
                        // activation.
                        return true;
                    }
                    //先手たちが上がるかで判定する
                    for (int j = 0; j < player.Length; j++)
                    {
                        // Otherwise Mayo fires when any opponent could complete a set with one
                        // card this turn.
                        if (j != plId)
                        {
                            for (int i = 0; i < player[j].hand.Count; i++)
                            {
                                player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]++;
                                int presenNum = JudgePresen(player[j].counter).Count;
                                player[j].counter[cardList[player[j].hand[i]].GetComponent<Card>().GetCardType()]--;
                                if (presenNum >= 1)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return isAct;
        }
    }

    //ウィンドウ生成
    public void OpenWindow(int prefabId, string str)
    {
        // Does nothing while paused, which is why callers set proceed true just before opening a
        // window.
        if (!proceed)
        {
            return;
        }

        // Each new window is parented to the root at its origin, with its Message text set. The
        // previous window reference is simply replaced.
        window = Instantiate(windowPrefab[prefabId]);
        window.name = "Window";
        window.transform.SetParent(parent.transform, false);
        window.transform.localPosition = new Vector3(0, 0, 0);
        window.transform.Find("Message").gameObject.GetComponent<Text>().text = str;

        // Pausing here stops FixedUpdate's timed steps until SetProceed(true) or an Activate* call
        // resumes play.
        proceed = false;
    }

    //ウィンドウ表示
    public void ShowWindow()
    {
        // Hides blank and shows the current window.
        blank.SetActive(false);
        window.SetActive(true);
    }

    public void OpenBack()
    {
        // Activates BackWindow and moves it last among its siblings, so it is drawn above the
        // other children of the root.
        parent.transform.Find("BackWindow").gameObject.SetActive(true);
        parent.transform.Find("BackWindow").SetAsLastSibling();
    }

    public void CancelBack()
    {

        // Only hides BackWindow. The game's pause state is untouched.
        parent.transform.Find("BackWindow").gameObject.SetActive(false);
    }

    public void SetProceed(bool state)
    {
        // Sets the pause flag directly. This is how dialogs resume FixedUpdate after OpenWindow
        // paused it.
        proceed = state;
    }

    //記録因子
    List<int> DeepCopyList(List<int> from)
    {
        // Gives each seat its own list instance when hands are passed and badge data is stored, so
        // later RemoveAt or Add calls affect only one owner.
        List<int> copy = new List<int>();
        foreach (int i in from)
        {
            copy.Add(i);
        }
        return copy;
    }

    int[] DeepCopyArray(int[] from)
    {
        // Copies the counters so JudgePair can add trial cards without changing a player's real
        // counts.
        int[] copy = new int[from.Length];
        for (int i = 0; i < from.Length; i++)
        {
            copy[i] = from[i];
        }
        return copy;
    }
}
