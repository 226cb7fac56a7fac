/*
 * Shows one egg renderer for each egg left, in array order, and hides the rest.
 */
using UnityEngine;

public class Component_Nest : MonoBehaviour {

    public GameObject[] m_eggGameObjectRenderers;

	public void Tapped( int eggsLeftInNest ) {
        int availableIndex = 0;

        for( int i = 0; i < m_eggGameObjectRenderers.Length; i++ ) {
            // For example, with 5 renderers and 3 eggs left, renderers 0–2 are shown and 3–4 are
            // hidden.
            if( eggsLeftInNest > availableIndex ) {
                m_eggGameObjectRenderers[ i ].SetActive( true );
                availableIndex++;
            }
            else {
                m_eggGameObjectRenderers[ i ].SetActive( false );
            }
        }
    }
}
