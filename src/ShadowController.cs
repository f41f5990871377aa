/*
 * Feeds projected-shadow parameters to child materials using the Custom/PlayerShadow shader. The
 * material list is rebuilt on Awake and whenever OnStartLevel fires, so newly spawned children are
 * picked up. Every frame, each collected material receives this object's position, the light's
 * forward direction, the shadow plane and fixed fade values.
 */
using System.Collections.Generic;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 模板代码
    /// </summary>
    public class ShadowController : TMonoSingleton<ShadowController>
    {
        [SerializeField]
        List<Material> m_LstMat = new List<Material>();
        [SerializeField]
        GameObject m_Light;
        [SerializeField] 
        Vector4 m_ShadowPlane = new Vector4(0, 0.4f, 0, 0);

        void Awake()
        {
            RefreshRender();
            TSingleton<EventSystem>.S.Register(EventID.OnStartLevel, OnMeshChange);
        }

        /// <summary>
        /// Event handler matching the EventSystem signature; the key and arguments are ignored.
        /// </summary>
        void OnMeshChange(int key, params object[] param)
        {
            RefreshRender();
        }

        void RefreshRender()
        {
            m_LstMat.Clear();
            // Renderer.materials returns per-renderer material instances, so the parameters set
            // later affect only these renderers and not the shared assets.
            MeshRenderer[] lstMesh = GetComponentsInChildren<MeshRenderer>();
            SkinnedMeshRenderer[] lstSkin = GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < lstMesh.Length; i++)
            {
                if (lstMesh[i] != null && lstMesh[i].materials != null)
                {
                    for(int m = 0;m<lstMesh[i].materials.Length;m++)
                    {
                        if (lstMesh[i].materials[m].shader.name == "Custom/PlayerShadow")
                        {
                            m_LstMat.Add(lstMesh[i].materials[m]);
                        }
                    }
                }
            }

            for (int i = 0; i < lstSkin.Length; i++)
            {
                if (lstSkin[i] != null && lstSkin[i].materials != null)
                {
                    for(int m = 0;m<lstSkin[i].materials.Length;m++)
                    {
                        if (lstSkin[i].materials[m].shader.name == "Custom/PlayerShadow")
                        {
                            m_LstMat.Add(lstSkin[i].materials[m]);
                        }
                    }
                }
            }
        }

        void Update()
        {
            UpdateShader();
        }

        void UpdateShader()
        {
            // Without a light assigned, no material is updated, because the projection direction
            // comes from the light.
            if (m_Light == null)
            {
                return;
            }
            foreach (var mat in m_LstMat)
            {
                if (mat != null)
                {
                    mat.SetVector("_WorldPos", transform.position);
                    mat.SetVector("_ShadowProjDir", m_Light.transform.forward);
                    mat.SetVector("_ShadowPlane", m_ShadowPlane);

                    // Fade parameters are constant and are re-sent every frame along with the
                    // changing values.
                    mat.SetVector("_ShadowFadeParams", new Vector4(1.0f, 0.9f, 0.8f, 0.7f));
                }
            }
        }
    };
}
