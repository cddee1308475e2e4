using UnityEngine;

/// <summary>
/// Puts the object back on a layer after a number of physics steps, then removes itself.
/// </summary>
public class AutoSetLayerScript : MonoBehaviour
{
	int m_t;
	string m_layerName;

	public void setTimer (int c_t, string c_layerName)
	{
		m_t = c_t;
		m_layerName = c_layerName;
	}

	void FixedUpdate ()
	{
		m_t--;
		if (m_t <= 0) {
			gameObject.layer = LayerMask.NameToLayer (m_layerName);
			Destroy (this);
		}
	}
}
