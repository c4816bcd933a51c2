/*
 * Copies another renderer's sorting layer once at start, then keeps this renderer's sorting order
 * a fixed offset from that renderer's order.
 */
using UnityEngine;

public class CopyLayerMeshRenderer : MonoBehaviour
{
	public int ordrerChange;
	public Renderer rendererToCopyFrom;
	public int _Order;
	public Renderer _renderer;

	// Use this for initialization
	void Start()
	{
		if (_renderer == null) _renderer = GetComponent<Renderer>();
		this._renderer.sortingLayerName = this.rendererToCopyFrom.sortingLayerName;		
	}

	// Update is called once per frame
	void LateUpdate()
	{
		// LateUpdate runs after every Update, so order changes made to the source this frame are
		// copied; e.g. source order 4 with ordrerChange 2 gives 6.
		this._renderer.sortingOrder = this.rendererToCopyFrom.sortingOrder + ordrerChange;
		_Order = _renderer.sortingOrder;		
	}
}
