using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace JalreRia
{
    /// <summary>
    /// Settings on a scene asset's "Bundlescene" node: the camera's front and back bounds and,
    /// for scenes whose layers scroll ("mine" scenes), the scroll speeds of the back and middle
    /// layers.
    /// </summary>
    public class Bundle_Scene : MonoBehaviour
    {
        public float boundfront = -20f;
        public float boundback = 20f;
        public bool bUseMine = false;
        public float backSpeed;
        public float backSpeed2;
        public float backSpeed3;
        public float medSpeed;
        public float medSpeed2;
        public float medSpeed3;
    }

    /// <summary>
    /// Render order of a scene's layers: renderers under nodes named "layer_N" draw in the order
    /// of N (far layers first) so the layers stack in depth.
    /// </summary>
    public static class SceneLayerRender
    {
        public const int BASE_QUEUE = 2000;
        public const int QUEUE_PER_LAYER = 10;

        public static void InitSceneRenderQ(GameObject scene)
        {
            if (scene == null)
                return;
            Transform[] nodes = scene.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < nodes.Length; ++i)
            {
                int nLayer;
                if (!TryGetLayer(nodes[i].name, out nLayer))
                    continue;
                Renderer[] renderers = nodes[i].GetComponentsInChildren<Renderer>(true);
                for (int j = 0; j < renderers.Length; ++j)
                {
                    Material mat = renderers[j].sharedMaterial;
                    if (mat != null)
                        mat.renderQueue = BASE_QUEUE + nLayer * QUEUE_PER_LAYER;
                }
            }
        }

        private static bool TryGetLayer(string name, out int nLayer)
        {
            nLayer = 0;
            const string prefix = "layer_";
            return name != null && name.StartsWith(prefix) && int.TryParse(name.Substring(prefix.Length), out nLayer);
        }
    }

    /// <summary>
    /// Parallax of a scene: the layer nodes "layer_N" (N 0..7) move with the camera (or the
    /// device tilt) at their own speed, so far layers move less than near ones.
    /// </summary>
    public class SceneGroundMove : MonoBehaviour
    {
        public const int LAYER_COUNT = 8;

        private readonly float[] m_arrSpeed = new float[LAYER_COUNT];
        private readonly Transform[] m_arrLayer = new Transform[LAYER_COUNT];
        private readonly Vector3[] m_arrOrigin = new Vector3[LAYER_COUNT];
        private bool m_bCamera = false;
        private bool m_bGyro = false;
        private bool m_bFound = false;
        private Vector3 m_camStart;
        private bool m_bCamStart = false;

        public void SetCameraFlag(bool bCamera)
        {
            m_bCamera = bCamera;
        }

        public void SetGyroFlag(bool bGyro)
        {
            m_bGyro = bGyro;
        }

        public void SetSpeed(int index, float fSpeed)
        {
            if (index >= 0 && index < LAYER_COUNT)
                m_arrSpeed[index] = fSpeed;
        }

        private void FindLayers()
        {
            m_bFound = true;
            for (int i = 0; i < LAYER_COUNT; ++i)
            {
                m_arrLayer[i] = transform.Find("layer_" + i);
                if (m_arrLayer[i] != null)
                    m_arrOrigin[i] = m_arrLayer[i].localPosition;
            }
        }

        protected virtual void LateUpdate()
        {
            if (!m_bFound)
                FindLayers();
            Vector3 offset = Vector3.zero;
            if (m_bCamera && Camera.main != null)
            {
                Vector3 cam = Camera.main.transform.position;
                if (!m_bCamStart)
                {
                    m_camStart = cam;
                    m_bCamStart = true;
                }
                offset = cam - m_camStart;
            }
            else if (m_bGyro)
            {
                Vector3 gravity = Input.gyro.gravity;
                offset = new Vector3(gravity.x, gravity.y, 0f);
            }
            for (int i = 0; i < LAYER_COUNT; ++i)
            {
                if (m_arrLayer[i] == null || m_arrSpeed[i] == 0f)
                    continue;
                m_arrLayer[i].localPosition = m_arrOrigin[i] + new Vector3(offset.x * m_arrSpeed[i], 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Draw order of a character among the scene's layers: its renderers get the render queue
    /// the scene gives for its depth.
    /// </summary>
    public class SceneCharacterSort : MonoBehaviour
    {
        private int m_nQueue = -1;
        private Renderer[] m_renderers;

        public void SetRenderQueue(int nQueue)
        {
            if (nQueue == m_nQueue)
                return;
            m_nQueue = nQueue;
            if (m_renderers == null)
                m_renderers = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < m_renderers.Length; ++i)
            {
                if (m_renderers[i] == null)
                    continue;
                Material[] mats = m_renderers[i].materials;
                for (int j = 0; j < mats.Length; ++j)
                {
                    if (mats[j] != null)
                        mats[j].renderQueue = nQueue;
                }
            }
        }
    }

    /// <summary>
    /// Renderer feature that draws the ghosting (afterimage) pass: when in the frame it runs and
    /// whether it needs the depth texture.
    /// </summary>
    public class DrawGhostingFeature : ScriptableRendererFeature
    {
        public RenderPassEvent passEvent = RenderPassEvent.AfterRenderingTransparents;
        public bool isNeedDepthTex = false;

        public void SetPassEvent(RenderPassEvent evt)
        {
            passEvent = evt;
        }
    }
}
