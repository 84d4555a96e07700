/*
 * Holds one map cell's scene references, its position index and the unit placed on it, with
 * visuals chosen by block family. Initialize must run first: unit-family blocks get a highlight
 * child toggled by SetHighlight, while enemy-pass blocks collect their sprite renderers and
 * subscribe to round starts. Those renderers are tinted from the level color, and PathDireciton
 * flashes them brighter and back by restarting Co_PathDirection.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		LANDING,
		DRAGGING,
	} 

	public GameObject _go;
	public Transform _tr;
	public Map _map { get; private set; }
	public BlockInfo _blockInfo { get; private set; }
	public int _index { get; private set; }
	public Unit _unit { get; private set; }
	public STATE _state { get; private set; }

	private GameObject _goHighlight;

	/// <summary>
	/// _S and _normalV fix the saturation and brightness of the resting tint, so only the hue comes
	/// from the level color; _maxV is the brightness peak of the flash.
	/// </summary>
	private static float _S = 0.3f;
	private static float _normalV = 0.3f;
	private static float _maxV = 1f;
	private Color _color;
	private SpriteRenderer[] _srs;

	public void Initialize(Map map, BlockInfo blockInfo, int index)
	{
		_go = gameObject;
		_tr = transform;

		_map = map;
		_blockInfo = blockInfo;
		_index = index;

		if (gameutil.GetBlockTypeFamiliy(blockInfo.type) == BLOCK_TYPE.UNIT)
		{
			_goHighlight = util.Find(_go, "highlight");
		}

		if (gameutil.GetBlockTypeFamiliy(blockInfo.type) == BLOCK_TYPE.ENEMY_PASS)
		{
			_srs = _tr.GetComponentsInChildren<SpriteRenderer>(true);

			// Removing before adding keeps a single subscription even if Initialize runs again on
			// the same block.
			EH.ON_ROUND_START -= ON_ROUND_START;
			EH.ON_ROUND_START += ON_ROUND_START;
		}
	}

	public void ON_GAMESCENE_START()
	{
		float h, s, v;
		Color.RGBToHSV(gameutil.GetLevelColor(StageHelper._curStage), out h, out s, out v);
		_color = Color.HSVToRGB(h, _S, _normalV);
		foreach (var sr in _srs)
		{
			sr.color = _color;
		}
	}

	/// <summary>
	/// Recomputes the tint only on round 1, so the hue follows the new stage; it stores _color
	/// without repainting the renderers, and the next flash reads it.
	/// </summary>
	private void ON_ROUND_START(int stage, int round)
	{
		if (round != 1)
		{
			return;
		}

		float h, s, v;
		Color.RGBToHSV(gameutil.GetLevelColor(stage), out h, out s, out v);
		_color = Color.HSVToRGB(h, _S, _normalV);
	}

	public void SetState(STATE state)
	{
		_state = state;
	}

	public void SetUnit(Unit unit)
	{
		_unit = unit;
	}

	public void SetTile(MapResourceSetInfo info)
	{
		util.GetComponent<SpriteRenderer>(_go, "tile").sprite = ResourceManager.Load<Sprite>(info.unitTile);
	}

	public void SetHighlight(bool flag)
	{
		_goHighlight.SetActive(flag);

		WTLog.Log(string.Format("SetHighlight:{0}:{1}", _index, flag));
	}

	public void PathDireciton()
	{
		// Stopping first restarts the flash from normal brightness when one is already running,
		// instead of two coroutines writing colors at once.
		StopCoroutine("Co_PathDirection");
		StartCoroutine("Co_PathDirection");
	}

	IEnumerator Co_PathDirection()
	{
		Color curColor = Color.white;
		float h, s, v;
		Color.RGBToHSV(_color, out h, out s, out v);
		Color maxColor = Color.HSVToRGB(h, s, _maxV);
		Color normalColor = Color.HSVToRGB(h, s, _normalV);

		float elapsed = 0;
		// Brightness rises from normal to max; elapsed grows by five times the frame time, so each
		// ramp lasts about 0.2 seconds, and the peak holds 0.3 seconds before the matching fall.
		while (elapsed < 1f)
		{
			curColor = Color.Lerp(normalColor, maxColor, elapsed);
			elapsed += Time.deltaTime * 5f;

			foreach (var sr in _srs)
			{
				sr.color = curColor;
			}
			yield return null;
		}

		yield return new WaitForSeconds(0.3f);

		elapsed = 0;
		while (elapsed < 1f)
		{
			curColor = Color.Lerp(maxColor, normalColor, elapsed);
			elapsed += Time.deltaTime * 5f;

			foreach (var sr in _srs)
			{
				sr.color = curColor;
			}
			yield return null;
		}
	}
}
