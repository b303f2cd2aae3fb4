// Stand-in for UniRx, on System.Reactive: web requests (on a worker thread, replies posted to the loop) and Button clicks.
using System;
using System.Net;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObservableWWW
    {
        // A GET through WebRequest, so WebRequest.DefaultWebProxy (and http_proxy) is honoured.
        public static IObservable<string> Get(string url)
        {
            return WebExtensions.OnThread(() => WWW.Get(url), null);
        }
    }

    public static class WebExtensions
    {
        public static IObservable<HttpWebResponse> GetResponseAsObservable(this HttpWebRequest request)
        {
            return OnThread(() => (HttpWebResponse)request.GetResponse(), request.Abort);
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Rx.Create<Unit>(o =>
            {
                UnityAction click = () => o.OnNext(default);
                button.onClick.AddListener(click);
                return Disposable.Create(() => button.onClick.RemoveListener(click));
            });
        }

        // Runs work on a pool thread; its result or error reaches the observer in a frame of the loop,
        // unless the subscription was disposed first.
        internal static IObservable<T> OnThread<T>(Func<T> work, Action abort)
        {
            return Rx.Create<T>(o =>
            {
                var off = false;
                Task.Run(() =>
                {
                    Action reply;
                    try
                    {
                        var result = work();
                        reply = () =>
                        {
                            o.OnNext(result);
                            o.OnCompleted();
                        };
                    }
                    catch (Exception e)
                    {
                        reply = () => o.OnError(e);
                    }
                    FrameLoop.Context.Post(_ =>
                    {
                        if (!off)
                        {
                            off = true;
                            reply();
                        }
                    }, null);
                });
                return Disposable.Create(() =>
                {
                    if (!off)
                    {
                        off = true;
                        abort?.Invoke();
                    }
                });
            });
        }
    }
}
