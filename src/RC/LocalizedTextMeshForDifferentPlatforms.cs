/*
 * Fills the assigned tk2d text mesh once, at Start, with the preset text that TextPresets returns
 * for the keyForAndroid key.
 */
using UnityEngine;
using RC.UI;
using RC;

namespace RC
{
    public class LocalizedTextMeshForDifferentPlatforms : MonoBehaviour
    {
        [SerializeField]
        tk2dTextMesh textMeshForLocalization;
        [SerializeField]
        string keyForAndroid;
        [SerializeField]
        string keyForIOS;
        [SerializeField]
        private string defaultKey = "";

     

        void Start()
        {
            textMeshForLocalization.text = TextPresets.Get(keyForAndroid);
        }
    }
}
