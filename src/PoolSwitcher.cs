/*
 * On wake, instantiates the default pool prefab once per application run, guarded by a flag on the
 * application manager, then always starts loading the Gameplay scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PoolSwitcher : MonoBehaviour
{
    [SerializeField] private ResourcesAsset m_PoolInfoDefault = default;
    [SerializeField] private ResourcesAsset m_PoolInfoWebGL = default;

    private void Awake()
    {
        if(!Singleton<ApplicationManager>.Instance.m_PoolLoaded)
        {
            GameObject l_Pool = m_PoolInfoDefault.Load<GameObject>();

            Instantiate(l_Pool);

            Singleton<ApplicationManager>.Instance.m_PoolLoaded = true;
        }
        SceneManager.LoadSceneAsync("Gameplay");
    }
}
