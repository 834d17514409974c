/*
 * Level record stored under map/<key>, carrying author, name, play and star counters, likes,
 * dislikes and creation time, and deriving a difficulty from its clear rate.
 */
using System;
using UnityEngine;

public class MapData
{
    public string mapid;

    public string userid;

    public string mapname;

    public int playcount;
    public int onestar;
    public int twostar;
    public int threestar;

    public string username;
    public string country;
    public int good;
    public int bad;

    public int createday;
    public int createtime;

    public int rank;


    /// <summary>
    /// Ϲ      ʱ      
    /// </summary>
    /// <param name="mapid"></param>
    /// <param name="userid"></param>
    /// <param name="mapname"></param>
    /// <param name="username"></param>
    /// <param name="country"></param>
    public MapData(string mapid, string userid,string mapname, string username, string country)
    {
        this.mapid = mapid;
        this.userid = userid;

        this.mapname = mapname;
        playcount = 0;
        onestar = 0;
        twostar = 0;
        threestar = 0;

        this.username = username;
        this.country = country;
        good = 0;
        bad = 0;

        // createtime is epoch seconds from TimeUtil, and createday is the same moment as a
        // YYYYMMDD number read in UTC.
        createtime = TimeUtil.getTimeStamp();
        createday = TimeUtil.getYearMonthDay(createtime);
        rank = 0;
    }

    /// <summary>
    /// DB    ȸ  ǥ            ʱ      
    /// </summary>
    /// <param name="mapid"></param>
    /// <param name="userid"></param>
    /// <param name="mapname"></param>
    /// <param name="playcount"></param>
    /// <param name="onestar"></param>
    /// <param name="twostar"></param>
    /// <param name="threestar"></param>
    /// <param name="username"></param>
    /// <param name="country"></param>
    /// <param name="good"></param>
    /// <param name="bad"></param>
    /// <param name="createday"></param>
    /// <param name="createtime"></param>
    public MapData(string mapid, string userid, string mapname, int playcount, int onestar, int twostar, int threestar, string username, string country, int good, int bad, int createday, int createtime,int rank, int index)
    {
        this.mapid = mapid;
        this.userid = userid;
        this.mapname = mapname;
        this.playcount = playcount;
        this.onestar = onestar;
        this.twostar = twostar;
        this.threestar = threestar;
        this.username = username;
        this.country = country;
        this.good = good;
        this.bad = bad;
        this.createday = createday;
        this.createtime = createtime;
        this.rank = rank;
    }

    public MapData()
    {
    }

    /// <summary>
    /// Share of plays that ended with three stars: 8 three-star results in 10 plays gives 0.8. With
    /// no plays the rate is a random value from 0 to 1, so an unplayed map's difficulty can change
    /// between calls.
    /// </summary>
    public float PerfactClearRate()
    {
        float percent = 0.0f;

        if(playcount == 0)
        {
            percent = UnityEngine.Random.Range(0f, 1f);
        }

        else if (playcount != 0)
        {
            percent = (float)threestar / playcount;

        }


        return percent;
    }
    /// <summary>
    /// Thresholds are strict: above 0.7 is Easy, above 0.3 up to 0.7 is Normal, anything lower is
    /// Hard, so 0.8 gives Easy, 0.5 Normal and 0.2 Hard.
    /// </summary>
    public GameDifficulty getGameDifficulty()
    {
        float clearrate = PerfactClearRate();
        if (clearrate > 0.7)
        {
            return GameDifficulty.Easy;
        }
        else if (clearrate > 0.3)
        {
            return GameDifficulty.Normal;
        }
        else
        {
            return GameDifficulty.Hard;
        }
        
    }

}
