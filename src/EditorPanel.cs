/*
 * Editor helper: two buttons pass the number typed into the input field to PathCtrl, either to
 * save the mesh for that level or to load that level. int.Parse throws on empty or non-numeric
 * text, so such a click goes no further.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class EditorPanel : MonoBehaviour
    {
        [SerializeField] private Button m_BtnSave;
        [SerializeField] private Button m_BtnLoad;
        [SerializeField] private InputField m_InputLevel;

        private void Start()
        {
            m_BtnSave.onClick.AddListener(OnSaveLevel);
            m_BtnLoad.onClick.AddListener(OnLoadLevel);
        }
        
        private void OnSaveLevel()
        {
            TMonoSingleton<PathCtrl>.S.SaveMesh(int.Parse(m_InputLevel.text));
        }

        private void OnLoadLevel()
        {
            TMonoSingleton<PathCtrl>.S.LoadLevel(int.Parse(m_InputLevel.text));
        }
    }
}
