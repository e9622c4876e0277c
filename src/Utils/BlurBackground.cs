using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// Captures the screen once when enabled, blurs it into m_target, then reveals the children.
    /// </summary>
    public class BlurBackground : MonoBehaviour
    {
        static Material m_Material = null;
        public RawImage m_target;
        public CanvasGroup m_childrens;

        [Range(0, 4)]
        public int iterations = 3;      // Blur iterations - larger number means more blur.
        [Range(0.2f, 3.0f)]
        public float blurSpread = 0.2f; // Blur spread for each iteration. Lower values
        // give better looking blur, but require more iterations to
        // get large blurs. Value is usually between 0.5 and 1.0.

        void OnEnable()
        {
            if (m_target == null)
            {
                m_target = GetComponent<RawImage>();
            }
            // The target and children stay hidden until the blurred capture is ready, so the
            // capture does not include them.
            m_target.enabled = false;
            m_childrens.alpha = 0;

            StartCoroutine(UpdateTarget());
        }

        IEnumerator UpdateTarget()
        {
            // ReadPixels must run after the frame has finished rendering, which is why it waits
            // for end of frame.
            yield return new WaitForEndOfFrame();

            // Create a texture the size of the screen
            int width = Screen.width;
            int height = Screen.height;
            var backBuffer = new Texture2D(width, height);

            // Read screen contents into the texture
            var textureRect = new Rect(0, 0, Screen.width, Screen.height);
            backBuffer.ReadPixels(textureRect, 0, 0);
            backBuffer.Apply();

            // A new RenderTexture is made each time the object is enabled; the previous one is
            // destroyed below when it is replaced.
            RenderTexture rt = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            rt.filterMode = FilterMode.Bilinear;

            Blur(backBuffer, rt);

            // The CPU copy is needed only for the blur pass.
            Destroy(backBuffer);

            if (m_target.texture is RenderTexture)
            {
                Destroy(m_target.texture);
            }
            m_target.texture = rt;
            m_target.enabled = true;
            m_childrens.alpha = 1;
        }

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find("Hidden/BlurEffectConeTap"));
                    m_Material.hideFlags = HideFlags.DontSave;
                }
                return m_Material;
            }
        }

        public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
        {
            // The offset grows with each pass: with blurSpread 0.2, passes 0, 1 and 2 use 0.5, 0.7
            // and 0.9 texels.
            float off = 0.5f + iteration * blurSpread;
            Graphics.BlitMultiTap(source, dest, material,
                                  new Vector2(-off, -off),
                                  new Vector2(-off, off),
                                  new Vector2(off, off),
                                  new Vector2(off, -off)
                );
        }

        // Downsamples the texture to a quarter resolution.
        private void DownSample4x(Texture source, RenderTexture dest)
        {
            float off = 1.0f;
            Graphics.BlitMultiTap(source, dest, material,
                                  new Vector2(-off, -off),
                                  new Vector2(-off, off),
                                  new Vector2(off, off),
                                  new Vector2(off, -off)
                );
        }

        private void Blur(Texture source, RenderTexture destination)
        {
            // Works at a quarter of the size in each dimension. Example: 1920x1080 gives 480x270.
            int rtW = source.width / 4;
            int rtH = source.height / 4;
            RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);

            // Copy source to the 4x4 smaller texture.
            DownSample4x(source, buffer);

            // Blur the small texture
            for (int i = 0; i < iterations; i++)
            {
                // Ping-pongs between temporary buffers; each source buffer is released as soon as
                // it has been read.
                RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
                FourTapCone(buffer, buffer2, i);
                buffer.Release();
                RenderTexture.ReleaseTemporary(buffer);
                buffer = buffer2;
            }

            Graphics.Blit(buffer, destination);

            buffer.Release();
            RenderTexture.ReleaseTemporary(buffer);
        }
    }
}
