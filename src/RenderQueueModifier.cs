/*
 * On enable, sets the render queue of each renderer's material to the value of its group, so each
 * group can be drawn at a chosen point in the queue.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
    [System.Serializable]
    public class RenderersList
    {
        public int m_Value;
        public Renderer[] m_Renderers;
    }

    public RenderersList[] m_RenderersLists;
    
    private void OnEnable()
    {
        foreach(RenderersList l_List in m_RenderersLists)
        {
            foreach(Renderer l_Renderer in l_List.m_Renderers)
            {
                l_Renderer.material.renderQueue = l_List.m_Value;
            }
        }
    }
}
