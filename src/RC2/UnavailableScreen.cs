using RC.SDK;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// Overlay of the leaderboard and tournament pages shown when their data cannot be loaded
    /// (no network, or the player is not signed in). It is built on first use and moves under the
    /// page that opens it; tapping its login line starts sign-in.
    /// </summary>
    public static class UnavailableScreen
    {
        private static string titleKey = string.Empty;
        private static string loginKey = string.Empty;

        private static GameObject view;
        private static tk2dTextMesh titleText;
        private static tk2dTextMesh loginText;

        /// <summary>
        /// Sets the TextPresets keys of the title and of the login hint.
        /// </summary>
        public static void FillText(string titleKey, string loginKey)
        {
            UnavailableScreen.titleKey = titleKey;
            UnavailableScreen.loginKey = loginKey;
            if (view != null)
                updateTexts();
        }

        public static void Open(MonoBehaviour owner)
        {
            // The view goes with the page it was under, so a destroyed one is built again.
            if (view == null)
                build();

            view.transform.parent = owner.transform;
            view.transform.localPosition = Vector3.zero;
            updateTexts();
            view.SetActive(true);
        }

        public static void Close()
        {
            if (view != null)
                view.SetActive(false);
        }

        private static void build()
        {
            view = new GameObject("UnavailableScreen");
            view.SetActive(false);

            titleText = new GameObject("UnavailableTitle").AddComponent<tk2dTextMesh>();
            titleText.transform.parent = view.transform;
            titleText.transform.localPosition = Vector3.zero;

            loginText = new GameObject("UnavailableLogin").AddComponent<tk2dTextMesh>();
            loginText.transform.parent = view.transform;
            loginText.transform.localPosition = new Vector3(0, -1, 0);
            loginText.gameObject.AddComponent<tk2dUIItem>().OnClick += GameCenterSDK.AuthenticateGC;
        }

        private static void updateTexts()
        {
            titleText.text = TextPresets.Get(titleKey);
            loginText.text = TextPresets.Get(loginKey);
        }
    }
}
