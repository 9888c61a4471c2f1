// Stand-in for the ShareREC screen recorder SDK (a device service), which can't be had here: it prints what
// it is asked to do and calls the handlers back. RECBarTest and RECClassicTest are its demo components, empty here.
using System;
using UnityEngine;

namespace cn.sharerec
{
    public static class ShareREC
    {
        public delegate void OnRecorderStarted();
        public delegate void OnRecorderStopped();
        public delegate void OnReturnFromShare();
        public delegate void OnReturnFromProfile();

        public static OnRecorderStarted OnRecorderStartedHandler;
        public static OnRecorderStopped OnRecorderStoppedHandler;
        public static OnReturnFromShare OnReturnFromShareHandler;
        public static OnReturnFromProfile OnReturnFromProfileHandler;

        static string text;

        public static void StartRecorder()
        {
            Console.WriteLine("ShareREC: recording");
            OnRecorderStartedHandler?.Invoke();
        }

        public static void StopRecorder()
        {
            Console.WriteLine("ShareREC: recording stopped");
            OnRecorderStoppedHandler?.Invoke();
        }

        public static void SetText(string value) => text = value;

        public static void ShowShare()
        {
            Console.WriteLine("ShareREC: share screen, text " + text);
            OnReturnFromShareHandler?.Invoke();
        }

        public static void ShowProfile()
        {
            Console.WriteLine("ShareREC: profile screen");
            OnReturnFromProfileHandler?.Invoke();
        }
    }
}

public class RECBarTest : MonoBehaviour { }

public class RECClassicTest : MonoBehaviour { }
