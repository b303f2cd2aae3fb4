/*
 * Takes the game start time from the network by parsing a GET response's HTTP Date header as UTC,
 * queued right behind the running command. If that fails or takes over 10 seconds, a second time
 * service is queued the same way. If that also fails, a two-choice message offers to quit or retry
 * the whole sequence.
 */
using System;
using UnityEngine;
using System.Net;
using System.IO;
using System.Globalization;
using UniRx;
using Zenject;


public class TimeHandler:IInitializable
{
    [Inject] private CommandHandler _ch;
    DateTime GameStartTime;
    public void Initialize()
    {
        var req = (HttpWebRequest) WebRequest.Create("http://www.microsoft.com");
        req.Method = "GET";
        req.Accept = "text/html, application/xhtml+xml, */*";
        req.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
        req.ContentType = "application/x-www-form-urlencoded";
        // No caching, so the Date header comes from a fresh response.
        req.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
        _ch.ExecuteCommand(req.GetResponseAsObservable().Do((response) =>
        {
             GameStartTime = DateTime.ParseExact(response.Headers["date"],
                "ddd, dd MMM yyyy HH:mm:ss 'GMT'", 
                DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.AssumeUniversal);
             Debug.Log(GameStartTime.ToLongTimeString());
             response.Close();
        }).Timeout(TimeSpan.FromSeconds(10)).DoOnSubscribe(() =>
        {
            Debug.Log("GettingTime");
        }).DoOnError((e) =>
        {
            Debug.Log(e);
            // This hook runs before the queue's removal hook. When this request is the head, the
            // backup is inserted at index 1 behind it and becomes the head once the request
            // removes itself.
            BackupGetTimeMethod();
        }).AsUnitObservable(), CommandHandler.ExecuteType.AddToQueueAsFirst);
    }

    private void BackupGetTimeMethod()
    {
        _ch.ExecuteCommand(ObservableWWW.Get("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1")
            .Timeout(TimeSpan.FromSeconds(10)).Do((reply) =>
            {
                // Skips the first two characters of the reply, reads the rest as milliseconds, and
                // adds them to the Unix epoch converted to local time.
                GameStartTime = TimeZone.CurrentTimeZone.ToLocalTime(
                    new DateTime(1970, 1, 1)).
                    AddMilliseconds(Convert.ToDouble(reply.Substring(2)));
                Debug.Log(GameStartTime.ToLongTimeString());
            }).DoOnSubscribe(() =>
            {
                Debug.Log("Use Backup Method To Get Time");
            }).DoOnError((e) =>
            {
                MessageBroker.Default.Publish(new MessageManager.TwoChoiceMessage()
                {
                    Message = "网络连接失败……",
                    ChoiceATitle = "退出",
                    ChoiceAAction = () =>
                    {
                        Application.Quit();
                    },
                    ChoiceBTitle = "重试",
                    ChoiceBAction = ()=>
                    {
                        // While paused, the new request is queued without starting; Resume then
                        // starts the queue head unless it is already running.
                        _ch.Suspend();
                        Initialize();
                        _ch.Resume();
                    },
                    ExecuteType = CommandHandler.ExecuteType.AddToQueueAsFirst
                });
            }).AsUnitObservable(), CommandHandler.ExecuteType.AddToQueueAsFirst);
    }

}
