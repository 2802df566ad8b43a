/*
 * Static helpers shared across the UI: lazy singleton lookup, side-by-side layout of tk2d sprites
 * and text, and text fitting by scaling or ellipsis. Others cover PlayerPrefs booleans with a
 * cache, level setup from saved mission data, timed callbacks, and small math and rendering
 * helpers. The layout helpers all go through PositionObjectAndObject. The two SetTextWithScaling
 * overloads share one fit rule for plain and shadowed text. The class holds no fields; callers
 * pass caches in by ref.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RC;
using DG.Tweening;
using RC.UI;
using System;
using RC.Level;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

namespace RC2
{
    public static class RC2Utill
    {
        public static T GetInstance<T>(ref T _instance) where T : MonoBehaviour
        {
            // The lookup runs only while the cache is null, so a missing object is searched for
            // again on each call. A destroyed instance also compares equal to null under Unity's
            // operator, so it gets replaced.
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<T>();
            }

            return _instance;
        }

        public delegate T1 RCAction<out T1, in T2>(T2 t);

        public delegate T RCGetter<out T>();

        public enum Anchor
        {
            /// <summary>
            /// The values are multipliers in PositionObjectAndObject. With no spacing, Left (1)
            /// puts the pair's left edge at the origin, Rigth (-1) its right edge, and Middle (0)
            /// centres it.
            /// </summary>
            Left = 1, Middle = 0, Rigth = -1
        }

        public static void PositionIconAndText(tk2dBaseSprite icon, tk2dTextMesh text, Anchor anchor = Anchor.Middle, float spaceBetween = 0, bool swap = false, bool resetY = true)
        {
            if (swap)
            {
                // With swap, the text is placed first on the left and the pair is always centred.
                // Widths come from the sprite bounds and from the text's estimated mesh bounds.
                PositionObjectAndObject(text.transform, text.GetEstimatedMeshBoundsForString(text.text).size.x, icon.transform, icon.GetBounds().size.x, Anchor.Middle, spaceBetween, resetY);
            }
            else
            {
                PositionObjectAndObject(icon.transform, icon.GetBounds().size.x, text.transform, text.GetEstimatedMeshBoundsForString(text.text).size.x, anchor, spaceBetween, resetY);
            }
        }

        public static void PositionTextAndText(tk2dTextMesh text1, tk2dTextMesh text2, Anchor anchor = Anchor.Middle, float spaceBetween = 0, bool resetY = true)
        {
            PositionObjectAndObject(text1.transform, text1.GetEstimatedMeshBoundsForString(text1.text).size.x, text2.transform, text2.GetEstimatedMeshBoundsForString(text2.text).size.x, anchor, spaceBetween, resetY);
        }

        public static Vector3 GetRandomVector3(Vector3 from, Vector3 to)
        {
            return new Vector3(
                UnityEngine.Random.Range(from.x, to.x),
                UnityEngine.Random.Range(from.y, to.y),
                UnityEngine.Random.Range(from.z, to.z));
        }

        public static int SetBool(string prefsPresets, bool value)
        {
            int number = value ? 1 : 0;
            PlayerPrefs.SetInt(prefsPresets, number);
            return number;
        }

        public static bool GetBool(string prefsPresets, int defaultValue, ref int cache)
        {
            // A negative cache means the value has not been loaded yet. PlayerPrefs is read once
            // and the raw int is kept, so later calls skip it. Store SetBool's return value in the
            // same cache to keep the two in step.
            if (cache < 0)
            {
                cache = PlayerPrefs.GetInt(prefsPresets, defaultValue);
                return cache > 0;
            }
            else
            {
                return cache > 0;
            }
        }

        public static void PositionObjectAndObject(Transform obj1, float obj1Width, Transform obj2, float obj2Width, Anchor anchor, float spaceBetween = 0, bool resetY = true)
        {
            var pos1 = obj1.localPosition;
            var pos2 = obj2.localPosition;
            // Each object is treated as centred on its own origin. For example, take obj1 width 2
            // and obj2 width 4 with no space. Middle gives 0, so obj1 goes to -2 and obj2 to 1,
            // spanning -3 to 3. Left gives 3, so obj1 goes to 1 and obj2 to 4, spanning 0 to 6.
            var anchorPosition = (int)anchor * (obj1Width + obj2Width) / 2;
            pos1.x = anchorPosition - (obj2Width + spaceBetween) / 2;
            // spaceBetween is split evenly: each object moves half of it away from the other.
            pos2.x = anchorPosition + (obj1Width + spaceBetween) / 2;
            if (resetY)
            {
                pos1.y = pos2.y = 0;
            }
            obj1.localPosition = pos1;
            obj2.localPosition = pos2;
        }

        public static LevelData SetCurrentLevelByMissionId(int missionId, CoreDataShop.PartType[] excludeParts = null)
        {
            RC.Level.LevelParam levelParam = new RC.Level.LevelParam();
            // The new LevelParam becomes CoreData.CurrentLevel before its fields are copied from
            // the saved LevelData.
            CoreData.CurrentLevel = levelParam;

            // An unknown mission id gets a fresh LevelData that is added and saved at once, so the
            // lookup below finds it.
            if (!CoreData.AllLevel.ContainsKey(missionId))
            {
                CoreData.AllLevel.Add(missionId, new LevelData(missionId, true, true));
                CoreDataSaver.SaveLevelByID(missionId);
            }

            LevelData missionLevel = CoreData.AllLevel[missionId];

            levelParam.levelID = missionId;
            levelParam.recordMileage = missionLevel.RecordMileage;
            levelParam.recordFlightTime = missionLevel.RecordFlightTime;
            levelParam.purchased = missionLevel.Purchased;
            levelParam.unlockedByUserLevel = missionLevel.UnlockedByUserLevel;
            levelParam.userLevel = missionLevel.UserLevel;
            levelParam.missionWasComplete = missionLevel.WasComplete;
            levelParam.RecordTimePoint = missionLevel.RecordTimePoint;
            levelParam.countOfTry = missionLevel.CountOfTry;
            levelParam.totalRaceStarts = missionLevel.TotalRaceStarts;
            levelParam.totalDeathsByGazoline = missionLevel.TotalDeathsByGazoline;
            levelParam.totalDeathsByPilotDown = missionLevel.TotalDeathsByPilotDown;
            levelParam.totalPartsWereBrake = missionLevel.TotalPartsWereBrake;
            levelParam.totalFinishLevelCount = missionLevel.TotalFinishLevelCount;
            levelParam.totalCoinsCollected = missionLevel.TotalCoinsCollected;
            levelParam.totalJerrycansCollected = missionLevel.TotalJerrycansCollected;
            levelParam.totalFlyTime = missionLevel.TotalFlyTime;
            levelParam.totalDistanceTravelled = missionLevel.TotalDistanceTravelled;
            levelParam.totalDeliveredSkullFrame = missionLevel.TotalDeliveredSkullFrame;

            levelParam.ExcludeParts = excludeParts;

            return missionLevel;
        }

        public static Coroutine WaitAndInvokeAction(MonoBehaviour obj, float seconds, Action actions)
        {
            // The coroutine runs on obj, so it stops if obj is destroyed or its GameObject is
            // deactivated. The returned Coroutine can be passed to StopCoroutine.
            return obj.StartCoroutine(waitAndInvokeAction_routine(seconds, actions));
        }

        private static IEnumerator waitAndInvokeAction_routine(float seconds, Action actions)
        {
            yield return new WaitForSeconds(seconds);
            actions();
        }

        public static T[] FillArray<T>(T[] arr, T element)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                // Fills the array in place and returns the same array; for reference types, every
                // slot holds the same object.
                arr[i] = element;
            }

            return arr;
        }

        public static string UnityEventToString(UnityEngine.Events.UnityEvent e)
        {
            // Only persistent listeners set in the Inspector are listed, each as "Target.Method()"
            // and joined by commas; listeners added with AddListener are not counted.
            string[] result = new string[e.GetPersistentEventCount()];

            for (int i = 0; i < result.Length; i++)
            {
                string objName = e.GetPersistentTarget(i).name;
                string methodName = e.GetPersistentMethodName(i);
                result[i] = objName + '.' + methodName + "()";
            }

            return string.Join(", ", result);
        }

        public static void SetTextWithScaling(tk2dTextMesh textMesh, float width, string text, float maxScaleCoeff = 1.0f)
        {
            textMesh.text = text;
            textMesh.formatting = false;
            // Scale is reset first so the text is measured at scale one and the new scale does not
            // compound with the old one.
            textMesh.scale = Vector3.one;

            float textWidth = textMesh.GetEstimatedMeshBoundsForString(text).size.x * textMesh.scale.x;

            // With maxScaleCoeff 1 and width 3: text 4 wide gives 0.75, and text 2 wide gives 1.5,
            // capped to 1. Text 10 wide gives 0.3, which is below 0.45, so word wrap turns on at
            // PixelsPerMeter times 3 pixels and the scale is fixed at 0.45.
            var scale = width / textWidth;
            if (scale < 0.45f)
            {
                textMesh.formatting = true;
                textMesh.wordWrapWidth = (int)(CameraConfig.PixelsPerMeter * width);
                scale = 0.45f;
            }

            scale = Mathf.Min(scale, maxScaleCoeff);
            textMesh.scale = new Vector3(scale, scale, 1);
        }

        public static void SetTextAndPastEllipsis(tk2dTextMesh textMesh, float excessByUnit, string text)
        {
            var width = textMesh.GetEstimatedMeshBoundsForString(text).size.x;

            var defaultWidth = width - excessByUnit;
            // The excess must not be negative and must be smaller than the text width; otherwise
            // the call logs an error and leaves the text mesh unchanged.
            if (excessByUnit < 0 || defaultWidth <= 0)
            {
                Debug.LogErrorFormat("RC2Utill.SetTextAndPastEllipsis (12b3f9) : Error SetTextAndPastEllipsis (textMesh:{0}, excessByUnit:{1}, text:{2})", textMesh == null ? "null" : textMesh.ToString(), excessByUnit, text);
                return;
            }

            var count = text.Length;
            var step = text.Length / 2;

            string sliceText = text;

            // Binary search on the character count: the step halves each pass, and the search
            // stops when the measured width is within 0.3 units of the target or the step reaches
            // zero. For example, 20 characters measuring 10 units with excess 4 aim at 6 units;
            // count goes from 20 to 10, then up or down by 5, 2 and 1.
            while (Mathf.Abs(width - defaultWidth) > 0.3f && step > 0)
            {
                if (width > defaultWidth)
                {
                    count -= step;
                }
                else
                {
                    count += step;
                }

                step /= 2;

                sliceText = text.Substring(0, count);
                width = textMesh.GetEstimatedMeshBoundsForString(sliceText).size.x;
            }

            // The last three kept characters are replaced by "...", so the result keeps the length
            // the search found. With excess 0 the loop never runs, and the full text still loses
            // its last three characters.
            if (count > 3)
            {
                sliceText = text.Substring(0, count - 3) + "...";
            }

            textMesh.text = sliceText;
        }

        public static string DebugList<T>(List<T> objs)
        {
            return string.Empty;
        }

        public static string DebugArray<T>(T[] objs)
        {
            return string.Empty;
        }

        public static StringBuilder Join<T>(T[] objs, string separator, StringBuilder sb = null)
        {
            if (sb == null)
            {
                sb = new StringBuilder();
            }
            // An empty array leaves the builder as it was. Otherwise the separator goes only
            // between elements, so {1, 2, 3} with ", " appends "1, 2, 3".
            if (objs.Length == 0)
            {
                return sb;
            }
            for (int i = 0; i < objs.Length - 1; i++)
            {
                sb.Append(objs[i].ToString()).Append(separator);
            }
            sb.Append(objs[objs.Length - 1].ToString());
            return sb;
        }

        public static T CopyToSameParent<T>(T original) where T : MonoBehaviour
        {
            var copy = GameObject.Instantiate(original);
            // Setting parent keeps the copy's world position, so localPosition is copied
            // afterwards to match the original's offset within the parent.
            copy.transform.parent = original.transform.parent;
            copy.transform.localPosition = original.transform.localPosition;
            return copy;
        }

        public static Texture2D ConvertRenderTextureToTexture2D(RenderTexture texture)
        {
            RenderTexture.active = texture;
            // The texture is sized from CameraConfig's screen size, not from the render texture,
            // and RGB24 has no alpha. RenderTexture.active is reset to null after reading.
            Texture2D frameTexture = new Texture2D((int)CameraConfig.ScreenWidth, (int)CameraConfig.ScreenHeight, TextureFormat.RGB24, false);
            frameTexture.ReadPixels(new Rect(0, 0, CameraConfig.ScreenWidth, CameraConfig.ScreenHeight), 0, 0);
            frameTexture.Apply();
            RenderTexture.active = null;
            return frameTexture;
        }

        public static float RemapValue(float value, float low1, float high1, float low2, float high2)
        {
            // Linear map from one range to another: 5 in 0..10 mapped to 0..100 gives 50, and
            // values outside the first range extrapolate. A zero-width source range logs an error
            // and returns NaN.
            if (Math.Abs(high1 - low1) > Mathf.Epsilon)
            {
                return low2 + (value - low1) * (high2 - low2) / (high1 - low1);
            }
            else
            {
                Debug.LogError("Error in remapping value! High1 must not be equal Low1 value!");
                return float.NaN;
            }
        }

        public static void SetOrthoMatrix(Camera camera, float widthPerUnit, float heightPerUnit)
        {
            float zFar = camera.farClipPlane;
            float zNear = camera.nearClipPlane;

            Matrix4x4 ortho = new Matrix4x4();

            // Symmetric orthographic projection centred on the camera: x from -widthPerUnit/2 to
            // widthPerUnit/2 maps to -1..1, and y likewise with heightPerUnit.
            ortho[0, 0] = (float)2.0f / widthPerUnit;
            ortho[0, 1] = 0;
            ortho[0, 2] = 0;
            ortho[0, 3] = 0;

            ortho[1, 0] = 0;
            ortho[1, 1] = (float)2.0f / heightPerUnit;
            ortho[1, 2] = 0;
            ortho[1, 3] = 0;

            ortho[2, 0] = 0;
            ortho[2, 1] = 0;
            // Maps view depth from the near clip plane to the far clip plane onto -1..1 in OpenGL
            // style, with the camera looking down negative z.
            ortho[2, 2] = -2.0f / (zFar - zNear);
            ortho[2, 3] = -(zFar + zNear) / (zFar - zNear);

            ortho[3, 0] = 0;
            ortho[3, 1] = 0;
            ortho[3, 2] = 0;
            ortho[3, 3] = 1;


            camera.projectionMatrix = ortho;
        }

        public static void SetTextWithScaling(ShadowTextMesh shadowTextMesh, float width, string text, float maxScaleCoeff = 1.0f)
        {
            // Uses the same fit rule as the tk2dTextMesh overload. Only the main mesh is measured,
            // and one scale and wrap width are applied to both meshes so the shadow stays aligned
            // with the main text.
            shadowTextMesh.setText(text);
            var main = shadowTextMesh.MainMesh;
            var shadow = shadowTextMesh.ShadowMesh;

            main.formatting = false;
            main.scale = Vector3.one;

            shadow.formatting = false;
            shadow.scale = Vector3.one;

            float textWidth = main.GetEstimatedMeshBoundsForString(text).size.x;

            var newScale = width / textWidth;
            var wordWrap = 0;
            if (newScale < 0.45f)
            {
                wordWrap = (int)(CameraConfig.PixelsPerMeter * width);
                main.formatting = true;
                main.wordWrapWidth = wordWrap;
                shadow.formatting = true;
                shadow.wordWrapWidth = wordWrap;
                newScale = 0.45f;
            }

            newScale = Mathf.Min(newScale, maxScaleCoeff);
            var scale = new Vector3(newScale, newScale, 1);

            main.scale = scale;
            shadow.scale = scale;
        }
    }
}
