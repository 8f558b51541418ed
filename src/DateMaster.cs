using UnityEngine;
using System.Collections;
using System;
using System.Globalization;
using UnityEngine.UI;
using NiobiumStudios;

public class DateMaster : MonoBehaviour
{

    private DateTime currentDate;
    private DateTime oldDate;

    public static DateMaster instance;

    private int connectionRetries = 0;
    public bool isErrorConnect;

    public WorldClock worldClock;
    /// <summary>
    /// Flag if time API should be used
    /// </summary>
    public bool useWorldClockApi = true;

    /// <summary>
    /// Url for Reqest
    /// </summary>
    public string worldClockUrl ="http://worldclockapi.com/api/json/est/now";

    /// <summary>
    /// World clock format
    /// </summary>
    public string worldClockFMT = "yyyy-MM-dd'T'HH:mmzzz";

    public string errorMessage;

    /// <summary>
    /// Current time
    /// </summary>
    public DateTime now;

    public bool isInitialized = false;

    public int maxRetries = 3;

    /// <summary>
    /// Only the first instance survives and persists. A duplicate destroys itself and returns
    /// before it can replace the static reference.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }


    // Use this for initialization
    void Start()
    {
        if (useWorldClockApi)
        {
            StartCoroutine(InitializeDate());
        }
        else
        {
            // if no local time stamp , save current time as time stamp
            if (!PlayerPrefs.HasKey("DateString"))
            {
                // The first run stores the device time as ToBinary text, which keeps the DateTime
                // Kind so that FromBinary restores it below.
                PlayerPrefs.SetString("DateString", DateTime.Now.ToBinary().ToString());
            }

            currentDate = DateTime.Now;

            oldDate = DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("DateString", DateTime.Now.ToBinary().ToString())));

            returnDays();

        }
    }

    //returns days of localdevice
    public double returnDays()
    {
        double days = (currentDate - oldDate).TotalDays;
        // Days are counted from the stored first date, starting at 1 on the same day. For example,
        // 2.5 elapsed days give 3.
        return (int)(days + 1);
    }

    //method to intialize Date from WorldClockApi
    public IEnumerator InitializeDate()
    {
        //create a WWW request to the world clock api
        var www = new WWW(worldClockUrl);

        //wait till request is fetched
        while (!www.isDone)
        {
            yield return null;
        }

        //check for error
        if (!string.IsNullOrEmpty(www.error))
        {
            // Each failure starts a nested request and waits for it, so up to maxRetries extra
            // attempts (3 by default) run before falling back.
            if (connectionRetries < maxRetries)
            {
                connectionRetries++;
                Debug.LogError("Error Loading World Clock. Retrying connection " + connectionRetries);
                yield return StartCoroutine(InitializeDate());
            }
            else //only connect to local time
            {
                // After the retries run out, the device clock stands in for today, days still count
                // from the stored first date, and isInitialized stays false.
                isErrorConnect = true;
                Debug.LogError("Error Loading World Clock:" + www.error);

                currentDate = DateTime.Now;
                errorMessage = www.error;
                if (!PlayerPrefs.HasKey("DateString"))
                {
                    PlayerPrefs.SetString("DateString", currentDate.ToBinary().ToString());
                }
                oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("DateString", DateTime.Now.ToBinary().ToString())));
            }
        }
        else
        {
            //load the info returned by the worldClockAPi into a string
            string info = www.text;

            //parse the Json response serialize it ot a class
            worldClock = JsonUtility.FromJson<WorldClock>(info);

            //parse the time returned by WorldClockApi
            string date = worldClock.currentDateTime;

            // The format has no seconds field, so the device clock's seconds are added next.
            // ParseExact throws if the response uses any other layout.
            now = DateTime.ParseExact(date, worldClockFMT, CultureInfo.InvariantCulture);


            //add the plus seconds to the current time
            now = now.AddSeconds(DateTime.Now.Second);

            //format the date as a string
            string NowDateFormat = string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

            currentDate = now;

            print("World Clock Time: " + NowDateFormat + " currentDate " + currentDate);

            // When no stamp is stored yet, the server time is saved as the first date, so day
            // counting starts from it.
            isInitialized = true;

            //also proceed with the time checks
            if (!PlayerPrefs.HasKey("DateString"))
            {
                //if not present then only the current date
                PlayerPrefs.SetString("DateString", currentDate.ToBinary().ToString());
            }

            //read the stored Datetime
            oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("DateString", DateTime.Now.ToBinary().ToString())));

            print("oldDate: " + oldDate);
            TimeSpan difference = currentDate.Subtract(oldDate);

            print("Difference: " + difference);


            returnDays();
        }
    }
    public delegate void OnInitialize(bool error = false, string errorMessage = "");
}
