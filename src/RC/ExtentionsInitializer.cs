/*
 * Calls Init on each plugin SDK assigned in the inspector when the object is enabled, and keeps
 * going when one of them throws. Before the loop it logs the array contents if the dev-menu debug
 * flag is on. When an Init fails, it always logs an error that lists every slot, marks the failing
 * index with " <- current", and appends the exception.
 */
using System.Text;
using RC.SDK;
using RC.UI;
using System;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Контроллер для плагинов
    /// </summary>
    public class ExtentionsInitializer : MonoBehaviour
    {
        /// <summary>
        /// Inspector-assigned SDK assets. Null slots are skipped at init and appear as "null" in
        /// the log.
        /// </summary>
        [SerializeField]
        private BaseSDK[] ExtentionsSDK;
        //--------------------------------
        private void OnEnable() 
        {
            
            log();

            int current = 0;
            for (current = 0; current < ExtentionsSDK.Length; current++)
            {
                // The try wraps each element separately, so a throwing SDK is reported and the
                // loop continues with the next index.
                try
                {
                    if (ExtentionsSDK[current] != null)
                    {
                        ExtentionsSDK[current].Init();
                    }
                }
                catch (Exception e)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("(7edb45) ExtentionsInitializer.OnEnable\n");
                    // Passing current marks the failing slot. For example, with three SDKs where
                    // index 1 throws, the lines read "0 A", "1 B <- current", "2 C".
                    log(sb, current);
                    sb.Append(e);

                    Debug.LogError(sb.ToString());
                }
            }
        }
        //--------------------------------
        private void log()
        {
            const string LMETHOD = "(180b5d) ExtentionsInitializer.log\n";

            StringBuilder sb = new StringBuilder();
            sb.Append(LMETHOD);

            log(sb);

            // The text is always built but only written when the dev-menu flag is on.
            if (SplashDevMenu.isLogDebugInfo) Debug.Log(sb.ToString());
        }
        //--------------------------------
        private void log(StringBuilder sb, int current = -1)
        {
            // The default current of -1 matches no index, so the startup log marks no entry. A
            // null array adds a single line and stops.
            if (ExtentionsSDK == null)
            {
                sb.Append("ExtentionsSDK is null\n");
                return;
            }

            sb.Append("ExtentionsSDK.Lengtht : ").Append(ExtentionsSDK.Length).Append('\n');

            for (int i = 0; i < ExtentionsSDK.Length; i++)
            {
                BaseSDK sdk = ExtentionsSDK[i];
                
                // Each entry is the index, a space, and the asset's name, or "null" for an empty
                // slot.
                sb.Append(i).Append(' ').Append(sdk != null ? sdk.name : "null");

                if (current == i)
                {
                    sb.Append(" <- current");
                }

                sb.Append('\n');
            }
        }
    }//end of class ExtentionsInitializer
}
