/*
 * Shows game time on a dial. SetDayProgress rotates _hand about its base, and SetDate writes the
 * label. Awake rebuilds the visuals at runtime: it takes the dial image from the hand's parent and
 * the hand image from the hand, replacing the serialized references. It assigns sprites obtained
 * from SciFiUiTheme.Sprite and resizes the hand. Finally it adds a centred 22×22 hub image as a
 * child of the dial.
 */
using _Project.Develop.Runtime.UI.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Clock
{
	public sealed class GameClockView : MonoBehaviour
	{
		[SerializeField] private RectTransform _hand;
		[SerializeField] private TMP_Text _dateText;
		[SerializeField] private Image _dialImage;
		[SerializeField] private Image _handImage;
		[SerializeField] private bool _clockwise = true;
		[SerializeField, Tooltip("Угол стрелки в 00:00. Позволяет совместить время с разметкой своего циферблата.")]
		private float _midnightAngle;

		private void Awake()
		{
			SciFiUiTheme.Date(_dateText);
			// With no hand or no parent dial, all layout and sprite setup below is skipped and the
			// serialized image references stay as they are.
			if(_hand==null || _hand.parent==null) return;
			var dial = (RectTransform)_hand.parent;
			_dialImage = dial.GetComponent<Image>();
			_handImage = _hand.GetComponentInChildren<Image>(true);
			if(_dialImage!=null){_dialImage.sprite=SciFiUiTheme.Sprite("ClockDial");_dialImage.color=Color.white;_dialImage.preserveAspect=true;}
			// A pivot of (0.5, 0) at the dial centre makes the 20×84 hand turn about its bottom
			// end.
			_hand.anchorMin=_hand.anchorMax=new Vector2(.5f,.5f);_hand.pivot=new Vector2(.5f,0);_hand.anchoredPosition=Vector2.zero;
			_hand.localScale=Vector3.one;_hand.sizeDelta=new Vector2(20,84);
			if(_handImage!=null){_handImage.sprite=SciFiUiTheme.Sprite("ClockHand");_handImage.color=Color.white;_handImage.preserveAspect=true;_handImage.raycastTarget=false;
				// A hand image on a child object is stretched to fill the hand rect, so it follows
				// the hand's size and rotation.
				if(_handImage.rectTransform!=_hand){_handImage.rectTransform.anchorMin=Vector2.zero;_handImage.rectTransform.anchorMax=Vector2.one;_handImage.rectTransform.offsetMin=_handImage.rectTransform.offsetMax=Vector2.zero;_handImage.rectTransform.localScale=Vector3.one;}}
			var hubObject=new GameObject("Clock hub",typeof(RectTransform),typeof(CanvasRenderer),typeof(Image));hubObject.layer=gameObject.layer;hubObject.transform.SetParent(dial,false);
			var hub=hubObject.GetComponent<Image>();hub.sprite=SciFiUiTheme.Sprite("ClockHub");hub.raycastTarget=false;hub.rectTransform.anchorMin=hub.rectTransform.anchorMax=new Vector2(.5f,.5f);hub.rectTransform.sizeDelta=new Vector2(22,22);
		}

		public void SetDayProgress(double progress)
		{
			// Progress 0.25 with _clockwise and _midnightAngle 0 gives -90°, moving the hand from
			// 12 to 3 o'clock; counter-clockwise gives +90°.
			var angle = _midnightAngle + (float)(progress * 360) * (_clockwise ? -1 : 1);
			_hand.localRotation = Quaternion.Euler(0, 0, angle);
		}

		public void SetDialSprite(Sprite sprite)
		{
			_dialImage.sprite = sprite;
		}

		public void SetHandSprite(Sprite sprite)
		{
			_handImage.sprite = sprite;
		}

		public void SetDate(string date) => _dateText.text = date;
	}
}
