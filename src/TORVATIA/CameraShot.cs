/*
 * Renders one or more cameras into an off-screen texture and passes the result to a callback.
 * MakeShot pushes a request onto a static stack and starts a coroutine on the singleton. Each
 * coroutine pops and serves requests until the stack is empty, so later requests are served first.
 * Disabling the component drops pending requests, and enabling it resumes draining any that
 * remain.
 */
using System.Collections;
using System.Collections.Generic;

using RC2;

using UnityEngine;



namespace RC
{
    public class CameraShot : MonoBehaviour
    {
        public static CameraShot Instance { get { return RC2Utill.GetInstance(ref instance); } }

        static CameraShot instance = null;

        /// <summary>
        /// Shared by all coroutines, so each request is popped exactly once even when several
        /// coroutines run at the same time.
        /// </summary>
        static Stack<Parameters> parameters = new Stack<Parameters>();

        public class Parameters
        {
            public Camera[] cameras;
            public int width;
            public int height;
            public RenderTextureFormat renderTextureFormat;
            public int readerDepth;
            public TextureFormat textureFormat;
            public System.Action<Texture2D> onDone;
        }

        void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            if (parameters.Count > 0)
                StartCoroutine(makeShotCoroutine());
        }

        void OnDisable()
        {
            parameters.Clear();
        }

        public static void MakeShot(Parameters param)
        {
            parameters.Push(param);
            Instance.StartCoroutine(makeShotCoroutine());
        }

        public static void MakeShot(Camera[] cameras, int width, int height, RenderTextureFormat renderTextureFormat, int readerDepth, TextureFormat textureFormat, System.Action<Texture2D> onDone)
        {
            Parameters param = new Parameters();
            param.cameras = cameras;
            param.width = width;
            param.height = height;
            param.renderTextureFormat = renderTextureFormat;
            param.readerDepth = readerDepth;
            param.textureFormat = textureFormat;
            param.onDone = onDone;

            MakeShot(param);
        }

        static IEnumerator makeShotCoroutine()
        {
            while (parameters.Count > 0)
            {
                Parameters param = parameters.Pop();
                // readerDepth is the depth-buffer bit count of the temporary target.
                RenderTexture rt = new RenderTexture(param.width, param.height, param.readerDepth, param.renderTextureFormat);
                RenderTexture prev = RenderTexture.active;
                // ReadPixels copies from RenderTexture.active, so the target must be active when
                // pixels are read; the previous active texture is restored afterwards.
                RenderTexture.active = rt;
                foreach (var camera in param.cameras)
                {
                    // Cameras render into the same target in array order, and each is detached
                    // from the target once it has rendered.
                    camera.targetTexture = rt;
                    camera.Render();
                    camera.targetTexture = null;
                }
                Texture2D capture = new Texture2D(param.width, param.height, param.textureFormat, false);
                capture.wrapMode = TextureWrapMode.Clamp;
                capture.ReadPixels(new Rect(0, 0, param.width, param.height), 0, 0);
                capture.Apply();
                RenderTexture.active = null;
                RenderTexture.active = prev;
                rt.DiscardContents();
                Destroy(rt);
                // The callback is invoked only after the next fixed update.
                yield return new WaitForFixedUpdate();
                param.onDone(capture);
            }
        }
    }
}
