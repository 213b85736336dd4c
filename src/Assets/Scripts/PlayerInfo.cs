/*
 * Holds one player's match state: identity, hand, played cards, score, per-ability flags and
 * per-card tallies. Because PlayerInfo is a struct, copying it copies the fields, but copies still
 * share the same lists and arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public struct PlayerInfo
{
    public double playerId;
    public string playerName;
    public int iconId;
    public bool isCPU;
    public GameObject frame;
    public List<int> hand;
    public int[] counter;
    public int first;
    public bool ability;
    public int played;
    public int score;
    public List<int> myV;
    public bool myKonomi;
    public bool myKohaku;
    public int otherKohaku;
    public int myTemari;
    public int myTemariTurn;    //3: てまりがスペシャルを発動したターン
    public bool myAmeru;
    public bool myHana;
    public List<int> myHanaCard;
    public bool myMayo;
    public bool otherMayo;
    public int actParam;        //host共有パラメータ
    public string spMsg;        //特殊行動ログ
    public List<List<int>> presen;  //プレゼン内容
    public int[] firstCounter;  //最初に出したカード別
    public int[] playCounter;   //最終的に出したカード別

    public PlayerInfo(double plId, string name, int icon, bool cpu, GameObject obj)
    {
        // An id of 0 means none was supplied, so a random value in [0, 1] is drawn instead.
        if (plId == 0) playerId = Random.value;
        else playerId = plId;
        playerName = name;
        iconId = icon;
        isCPU = cpu;
        frame = obj;
        hand = new List<int>();
        counter = new int[7];
        // None marks that no first card has been played yet; played, myTemari and myTemariTurn use
        // -1 in the same way.
        first = (int)Cards.None;
        ability = false;
        played = -1;
        score = 0;
        myV = new List<int>();
        myKonomi = false;
        myKohaku = false;
        otherKohaku = 0;
        myTemari = -1;
        myTemariTurn = -1;
        myAmeru = false;
        myHana = false;
        myHanaCard = new List<int>();
        myMayo = false;
        otherMayo = false;
        actParam = 0;
        spMsg = "";
        presen = new List<List<int>>();
        // Both tallies have one slot per card kind, seven in all, like counter.
        firstCounter = new int[7];
        playCounter = new int[7];
    }
}
