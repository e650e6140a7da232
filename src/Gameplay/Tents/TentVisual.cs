/*
 * Animates a tent being pitched or packed, and the sleep glow of the tent fabric. Initialize must
 * run first: it gives the tent sprite a runtime material, loads the dust animation frames sorted
 * by name and creates a hidden child sprite for the dust cloud. PlayWork then runs a coroutine
 * that plays the cloud, swaps the tent's visibility at the halfway point and calls the finish
 * callback. Update eases the shader's sleep value each frame.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Tents
{
    public sealed class TentVisual : MonoBehaviour
    {
        private SpriteRenderer _tent;
        private SpriteRenderer _cloud;
        private Sprite[] _frames;
        private Material _fabric;
        private float _light;
        private bool _sleeping;
        private Action _workFinished;
        private Coroutine _work;

        public void Initialize()
        {
            _tent = GetComponentInChildren<SpriteRenderer>();
            var fabricShader = UnityEngine.Resources.Load<Shader>("Effects/TentFabric");

            if (_tent != null && fabricShader != null)
            {
                _fabric = new Material(fabricShader);
                _tent.material = _fabric;
            }

            _frames = UnityEngine.Resources.LoadAll<Sprite>("Effects/TentWorkDust").OrderBy(s => s.name).ToArray();
            var cloudObject = new GameObject("Tent work dust", typeof(SpriteRenderer));
            cloudObject.transform.SetParent(transform, false);
            cloudObject.transform.localPosition = new Vector3(0f, 1.05f, 0f);
            _cloud = cloudObject.GetComponent<SpriteRenderer>();
            _cloud.sortingLayerID = _tent != null ? _tent.sortingLayerID : 0;
            _cloud.sortingOrder = 8;
            _cloud.enabled = false;
        }

        public void SetSleeping(bool sleeping)
        {
            _sleeping = sleeping;
        }

        private void Update()
        {
            // Moves by 3 per second, so a full change between 0 and 1 takes about a third of a
            // second.
            _light = Mathf.MoveTowards(_light, _sleeping ? 1f : 0f, Time.deltaTime * 3f);

            if (_fabric != null)
                _fabric.SetFloat("_Sleeping", _light);
        }

        public void PlayWork(bool packing, float duration, Action midpoint, Action finished)
        {
            // Only one run and one finish callback are kept, so calling this again before the first
            // run ends stops that run and replaces its callback.
            if (_work != null)
                StopCoroutine(_work);
            _workFinished = finished;
            // Packing starts with the tent visible and hides it midway. Pitching does the reverse.
            if (_tent != null)
                _tent.enabled = packing;
            // Each run lasts at least 0.6 seconds.
            _work = StartCoroutine(Work(packing, Mathf.Max(0.6f, duration), midpoint));
        }

        private IEnumerator Work(bool packing, float duration, Action midpoint)
        {
            var elapsed = 0f;
            var changed = false;

            try
            {
                while (elapsed < duration)
                {
                    var progress = elapsed / duration;

                    if (_frames.Length > 0)
                    {
                        _cloud.enabled = true;
                        // Cycles through the frames at nine per second.
                        _cloud.sprite = _frames[(int)(elapsed * 9f) % _frames.Length];
                        // The scale grows from 0.75 to 1.1 at the middle and then shrinks back.
                        var scale = 0.75f + Mathf.Sin(Mathf.PI * progress) * 0.35f;
                        _cloud.transform.localScale = Vector3.one * scale;
                        _cloud.transform.localPosition = new Vector3(Mathf.Sin(elapsed * 27f) * 0.035f, 1.05f, 0f);
                        // Fades in over the first seventh and out over the last seventh. At
                        // progress 0.1, alpha is 0.7.
                        _cloud.color = new Color(1f, 1f, 1f, Mathf.Clamp01(Mathf.Min(progress, 1f - progress) * 7f));
                    }

                    if (!changed && progress >= 0.5f)
                    {
                        changed = true;
                        if (_tent != null)
                            _tent.enabled = !packing;
                        midpoint?.Invoke();
                    }

                    elapsed += Time.deltaTime;
                    yield return null;
                }

                // If one long frame jumps from before the halfway point past the end, the swap and
                // the midpoint callback still happen here.
                if (!changed)
                {
                    if (_tent != null)
                        _tent.enabled = !packing;
                    midpoint?.Invoke();
                }
            }
            finally
            {
                if (_cloud != null) _cloud.enabled = false;
                // Cleared before the call, so a callback that starts a new run keeps that run's
                // callback.
                var callback = _workFinished;
                _workFinished = null;
                callback?.Invoke();
            }
        }

        private void OnDestroy()
        {
            // Releases a caller still waiting for a run to finish, and destroys the material
            // created at runtime.
            _workFinished?.Invoke();
            _workFinished = null;
            if (_fabric != null) Destroy(_fabric);
        }
    }
}
