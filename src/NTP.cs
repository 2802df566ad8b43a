/*
 * Fetches the current UTC time from an NTP server on a thread-pool thread, then keeps it advancing
 * locally with Unity frame time. A request creates a ThreadOperationWithRetry, which runs
 * ThreadFunc on a pool thread and retries failed attempts with growing delays. coWaitForOperation
 * polls that operation once per frame on the main thread and copies its outcome into IsSuccess and
 * Date; setting Date raises DateChanged. It then clears operation so that a new request can start.
 * While IsSuccess is true, Update adds frame time to TimeAfterSuccessRequest, and DateNow adds
 * that time to the received date.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;
using RC.UI;
using Debug = UnityEngine.Debug;

public class NTP : MonoBehaviour
{
    /// <summary>
    /// Non-null only while a request is in flight; requestDate uses it as the guard against
    /// starting a second request, and coWaitForOperation resets it.
    /// </summary>
    private ThreadOperationWithRetry<DateTime> operation;
    /// <summary>
    /// Backing field for Date: the time parsed from the last successful reply, or the computer
    /// clock, with no elapsed time added.
    /// </summary>
    private DateTime date;

    /// <summary>
    /// Starts with an empty handler so the Date setter can invoke it without a null check.
    /// </summary>
    public static event Action<DateTime> DateChanged = (a) => { };

    [SerializeField] private string ntpServer = "pool.ntp.org";
    [SerializeField] private int ntpPort = 123;

    /// <summary>
    /// Read on the worker thread in ThreadFunc to pick one resolved server address.
    /// </summary>
    private System.Random rand = new System.Random();
    /// <summary>
    /// Seconds of frame time since the last successful request; reset to 0 when a new request
    /// starts.
    /// </summary>
    private float TimeAfterSuccessRequest;

    public static NTP Instance { get; private set; }

    /// <summary>
    /// False when there is no instance, while a request is running, or after the last request
    /// failed.
    /// </summary>
    public static bool IsOk
    {
        get { return Instance != null && Instance.IsSuccess; }
    }

    /// <summary>
    /// Received date plus accumulated frame time, e.g. 12:00:00.000 plus 90.5 s gives 12:01:30.500;
    /// Time.deltaTime follows Time.timeScale, so this clock slows or stops with it.
    /// </summary>
    public DateTime DateNow
    {
        get { return date.AddSeconds(TimeAfterSuccessRequest); }
    }

    /// <summary>
    /// Only ever set to true, so it stays true after later failures, unlike IsSuccess, which each
    /// new request clears.
    /// </summary>
    public bool IsDateValid { get; private set; }

    public bool IsSuccess { get; private set; }

    private bool UseComputerClock
    {
        get
        {
            return false;
        }
    }

    #region ThreadFunc

    /// <summary>
    /// Runs on a pool thread and does one full attempt; every failure path returns IsSuccess false
    /// so the wrapper can retry, and it reads its settings through Instance.
    /// </summary>
    private static ThreadOperationWithRetry<DateTime>.OperationResult ThreadFunc()
    {
        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log("NTP.ThreadFunc : started, threadID:" + System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
        IPHostEntry ipHostEntry;

        Stopwatch sw;

        try
        {
            sw = Stopwatch.StartNew();
            ipHostEntry = Dns.GetHostEntry(Instance.ntpServer);
            sw.Stop();
        }
        catch (SocketException ex)
        {
            Debug.LogWarning("NTP.ThreadFunc : Dns.GetHostEntry exception: " + ex);
            return new ThreadOperationWithRetry<DateTime>.OperationResult {IsSuccess = false}; // retry after delay
        }

        // Index in [0, Length), so repeated attempts can spread across the servers returned for
        // the host name.
        int addressIndex = Instance.rand.Next(ipHostEntry.AddressList.Length);
        var ipAddress = ipHostEntry.AddressList[addressIndex];

        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log(string.Format("NTP.ThreadFunc : Dns.GetHostEntry duration {0}, chosen address {1}:{2} ({3}/{4})", sw.Elapsed,
                ipAddress, Instance.ntpPort, addressIndex + 1, ipHostEntry.AddressList.Length));
        }

        // 48 bytes is the NTP header size; the reply is checked against the same length.
        byte[] ntpData = new byte[48];
        ntpData[0] = 0x1B; // LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)
        ntpData[2] = 0x06; //Interval between messages in seconds 2^6 = 64 sec

        // The socket uses the chosen address's family, so both IPv4 and IPv6 answers from DNS
        // work.
        UdpClient udpClient = new UdpClient(ipAddress.AddressFamily);

        IPEndPoint iPEndPoint = new IPEndPoint(ipAddress, Instance.ntpPort);
        try
        {
            // Connecting a UDP socket sends nothing; it fixes the remote endpoint that Send uses
            // without an address argument.
            udpClient.Connect(iPEndPoint);
        }
        catch (SocketException ex)
        {
            Debug.LogWarning("NTP.ThreadFunc : udpClient.Connect exception: " + ex);
            udpClient.Close();
            return new ThreadOperationWithRetry<DateTime>.OperationResult { IsSuccess = false }; // retry after delay
        }

        udpClient.Client.SendTimeout = 5000;

        int bytesSent;
        try
        {
            sw = Stopwatch.StartNew();
            bytesSent = udpClient.Send(ntpData, ntpData.Length);
            sw.Stop();

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NTP.ThreadFunc : udpClient.Send duration: " + sw.Elapsed);
            }
        }
        catch (SocketException ex)
        {
            Debug.LogWarning("NTP.ThreadFunc : udpClient.Send exception: " + ex);
            udpClient.Close();
            return new ThreadOperationWithRetry<DateTime>.OperationResult { IsSuccess = false }; // retry after delay
        }

        if (bytesSent != ntpData.Length)
        {
            Debug.LogWarning("NTP.ThreadFunc : udpClient.Send failed, bytesSent is " + bytesSent);

            udpClient.Close();
            return new ThreadOperationWithRetry<DateTime>.OperationResult {IsSuccess = false}; // retry after delay
        }

        // Receive blocks for up to 10 s; a timeout surfaces as a SocketException and takes the
        // retry path below.
        udpClient.Client.ReceiveTimeout = 10000;

        byte[] serverPacket;
        try
        {
            sw = Stopwatch.StartNew();
            serverPacket = udpClient.Receive(ref iPEndPoint);
            sw.Stop();

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NTP.ThreadFunc : udpClient.Receive duration: " + sw.Elapsed);
            }
        }
        catch (SocketException ex)
        {
            Debug.LogWarning("NTP.ThreadFunc : udpClient.Receive exception: " + ex);
            udpClient.Close();

            return new ThreadOperationWithRetry<DateTime>.OperationResult { IsSuccess = false }; // retry after delay
        }

        udpClient.Close();

        // Only a reply of exactly 48 bytes is parsed; its timestamp sits at fixed offsets.
        if (serverPacket.Length != 48)
        {
            Debug.LogWarning(string.Format("NTP.ThreadFunc : udpClient.Receive received {0} bytes, but expected 48",
                serverPacket.Length));

            return new ThreadOperationWithRetry<DateTime>.OperationResult {IsSuccess = false}; // retry after delay
        }

        // Offset to get to the "Transmit Timestamp" field (time at which the reply 
        // departed the server for the client, in 64-bit timestamp format."
        uint intPart = (uint) serverPacket[40] << 24 | (uint) serverPacket[41] << 16 | (uint) serverPacket[42] << 8 | serverPacket[43];
        // Get the seconds fraction...
        uint fractPart = (uint) serverPacket[44] << 24 | (uint) serverPacket[45] << 16 | (uint) serverPacket[46] << 8 | serverPacket[47];

        // fractPart counts units of 1/2^32 s, so ms is the fraction of a second in [0, 1), e.g.
        // 0x80000000 gives 0.5.
        double ms = fractPart / 0x100000000d;

        // NTP seconds count from 1900-01-01 UTC, so the result is a UTC DateTime.
        var rxDate = 
            new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)
            .AddSeconds(intPart + ms); // add seconds and milliseconds

        var localDate = DateTime.UtcNow;

        // A reply more than 365 days away from the device clock is treated as bad and retried.
        if (Math.Abs((rxDate - localDate).TotalDays) > 365)
        {
            Debug.LogWarning(string.Format("NTP.ThreadFunc : dates mismatch, local {0}, remote {1}",
                localDate, rxDate));

            return new ThreadOperationWithRetry<DateTime>.OperationResult { IsSuccess = false}; // retry after delay
        }

        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log(string.Format("NTP.ThreadFunc : done, received date: {0} {1:HH:mm:ss:fff}", rxDate.ToShortDateString(), rxDate));
        }

        return new ThreadOperationWithRetry<DateTime>.OperationResult {IsSuccess = true, Result = rxDate};
    }

    #endregion

    /// <summary>
    /// Keeps the first instance across scene loads; any later copy destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if(Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Does not count while a request is pending or after a failure, so DateNow stays frozen then.
    /// </summary>
    private void Update()
    {
        if (IsSuccess)
            TimeAfterSuccessRequest += Time.deltaTime;
    }

    /// <summary>
    /// Does nothing when no instance exists yet.
    /// </summary>
    public static void RequestDate()
    {
        if (Instance != null)
            Instance.requestDate();
    }

    private void requestDate()
    {
        if (!isActiveAndEnabled)
            return; // the game is quitting

        if (UseComputerClock)
        {
            setDateFromComputerClock();
            return;
        }

        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log("NTP.RequestDate");
        }

        // A call made while a request is running is ignored; CoRequestDate can be used to wait for
        // that running request instead.
        if (operation == null)
        {
            IsSuccess = false;
            TimeAfterSuccessRequest = 0;

            // Two retries with a 1 s first delay means up to three attempts, spaced 1 s and then 2
            // s apart.
            operation = new ThreadOperationWithRetry<DateTime>(ThreadFunc, 2, TimeSpan.FromSeconds(1));

            StartCoroutine(coWaitForOperation());
        }
    }

    /// <summary>
    /// Lets a caller yield until the current request, new or already running, has finished; the
    /// outcome must then be read from IsSuccess.
    /// </summary>
    public IEnumerator CoRequestDate()
    {
        if (!isActiveAndEnabled)
            yield break; // the game is quitting

        if (UseComputerClock)
        {
            setDateFromComputerClock();
            yield break;
        }

        requestDate();

        while (operation != null)
        {
            yield return null;
        }

        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log("NTP.CoRequestDate : done");
        }
    }

    /// <summary>
    /// Polls once per frame so that the state and DateChanged are updated on the main thread; on
    /// failure, Date and IsDateValid keep their earlier values.
    /// </summary>
    private IEnumerator coWaitForOperation()
    {
        while (!operation.IsDone)
        {
            yield return null;
        }

        var res = operation.Result;
        // IsSuccess is set before Date, so DateChanged handlers already see IsOk as true.
        IsSuccess = res.IsSuccess;
        if (res.IsSuccess)
        {
            IsDateValid = true;
            Date = res.Result;
        }

        // Cleared last: this ends CoRequestDate's wait loop and lets the next requestDate start a
        // new operation.
        operation = null;
    }

    private void setDateFromComputerClock()
    {
        IsSuccess = true;
        IsDateValid = true;
        Date = DateTime.UtcNow;
    }

    public DateTime Date
    {
        get { return date; }

        // Private setter; it raises DateChanged synchronously with the stored value on every
        // assignment, even if the date is unchanged.
        private set
        {
            date = value;

            DateChanged(value);
        }
    }
}


/// <summary>
/// Starts its work from the constructor, with no way to cancel it; the main thread polls IsDone and
/// then reads Result.
/// </summary>
class ThreadOperationWithRetry<T>
{
    public struct OperationResult
    {
        public bool IsSuccess { get; set; }
        public T Result { get; set; }
    }

    /// <summary>
    /// Written by the pool thread and read by the main thread.
    /// </summary>
    private volatile bool isDone;

    public ThreadOperationWithRetry(Func<OperationResult> func, int maxRetries, TimeSpan firstRetryTimeout)
    {
        ThreadPool.QueueUserWorkItem(s =>
        {
            int retryCount = 0;
            while (true)
            {
                Stopwatch sw = Stopwatch.StartNew();
                var res = func();
                sw.Stop();

                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("NTP.ThreadOperationWithRetry : thread func duration: " + sw.Elapsed);
                }

                if (res.IsSuccess)
                {
                    Result = res;
                    break;
                }

                // retryCount is the number of retries already made, e.g. with maxRetries 2 the
                // third failure ends the loop.
                if (retryCount >= maxRetries)
                {
                    if (SplashDevMenu.isLogDebugInfo)
                    {
                        Debug.Log("NTP.ThreadOperationWithRetry : max retries reached");
                    }

                    // The last failed result is stored so the caller can see IsSuccess false.
                    Result = res;
                    break;
                }

                TimeSpan delay = GetExponentialDelay(firstRetryTimeout, retryCount);
                retryCount++;
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log(string.Format("NTP.ThreadOperationWithRetry : retry #{0}, delay {1}",
                        retryCount, delay));
                }

                // Blocks the pool thread, not the main thread.
                Thread.Sleep(delay);
            }

            // Result is assigned before this volatile write, so a reader that sees IsDone true
            // also sees the final Result.
            isDone = true;
        });
    }

    public bool IsDone
    {
        get { return isDone; }
    }

    public OperationResult Result { get; private set; }

    private TimeSpan GetExponentialDelay(TimeSpan firstRetryDelay, int retryCount)
    {
        // Delay is first delay × 2^retryCount, e.g. 1 s, 2 s, 4 s for retryCount 0, 1, 2.
        TimeSpan res = TimeSpan.FromTicks((long)(firstRetryDelay.Ticks * Math.Pow(2, retryCount)));
        return res;
    }
}
