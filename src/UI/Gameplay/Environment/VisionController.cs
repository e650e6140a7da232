/*
 * Darkens the screen edges with a URP vignette centred on the hero's position on screen. Its
 * strength is the larger of the tunnel intensity, used in tunnels and dark areas, and the hero's
 * suffocation severity. The volume and profile are built on the first update that finds a main
 * camera, and that camera's post-processing, volume update mode and layer mask are changed then.
 * Dispose restores the mode and mask and destroys the runtime objects.
 */
using System;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Utilities.Controllers;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    public sealed class VisionController : Controller, IDisposable
    {
        private readonly HeroEnvironment _environment;
        private readonly HeroContext _hero;
        private readonly HeroResources _resources;
        private readonly AppStateService _app;
        private readonly HeroSurvivalConfig _config;
        private Camera _camera;
        private UniversalAdditionalCameraData _cameraData;
        private Volume _volume;
        private VolumeProfile _profile;
        private Vignette _vignette;
        private float _intensity;
        private float _velocity;
        private int _originalVolumeMask;
        private VolumeFrameworkUpdateMode _originalUpdateMode;

        public VisionController(HeroEnvironment environment, HeroContext hero, VisionHoleGraphic graphic,
            HeroResources resources, AppStateService app, HeroSurvivalConfig config)
        {
            _environment = environment;
            _hero = hero;
            _resources = resources;
            _app = app;
            _config = config;
            if (graphic != null) graphic.enabled = false;
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_app.Current == AppState.Paused || !EnsureVolume()) return;

            // Example: in a tunnel with a tunnel intensity of .4 and suffocation of .7, the target
            // is .7, clamped to 0..1 before smoothing.
            float target = Mathf.Max(_environment.InTunnel || _environment.InDarkArea
                ? _config.TunnelVignetteIntensity : 0, _resources.SuffocationSeverity);
            // The Dead state uses unscaled time so the vignette keeps easing at time scale zero.
            // The smoothing time is never below 0.1 seconds.
            float delta = _app.Current == AppState.Dead ? Time.unscaledDeltaTime : deltaTime;
            _intensity = Mathf.SmoothDamp(_intensity, Mathf.Clamp01(target),
                ref _velocity, Mathf.Max(0.1f, _config.VignetteTransitionSeconds),
                Mathf.Infinity, delta);
            _vignette.intensity.value = _intensity;
            _vignette.smoothness.value = Mathf.Clamp(_config.VignetteSmoothness, .01f, 1f);

            if (_hero.Character != null)
            {
                Vector3 viewport = _camera.WorldToViewportPoint(_hero.Character.Position);
                // Clamping keeps the centre on the nearest screen edge when the hero is off
                // screen.
                _vignette.center.value = new Vector2(Mathf.Clamp01(viewport.x), Mathf.Clamp01(viewport.y));
            }
        }

        private bool EnsureVolume()
        {
            // A non-null volume means the setup is done. While Camera.main is null, each update
            // retries and no vignette is applied.
            if (_volume != null) return true;
            _camera = Camera.main;
            if (_camera == null) return false;

            _cameraData = _camera.GetUniversalAdditionalCameraData();
            _cameraData.renderPostProcessing = true;
            _originalUpdateMode = _camera.GetVolumeFrameworkUpdateMode();
            // EveryFrame makes the camera read volume values each frame, so the intensity and
            // centre written in UpdateLogic take effect at once.
            _camera.SetVolumeFrameworkUpdateMode(VolumeFrameworkUpdateMode.EveryFrame);
            _originalVolumeMask = _cameraData.volumeLayerMask;
            // Bit 1 is the Default layer, where the host object is placed, so the camera can see
            // this volume.
            _cameraData.volumeLayerMask = _originalVolumeMask | 1;

            var host = new GameObject("Gameplay vignette");
            host.transform.SetParent(_camera.transform, false);
            host.layer = 0;
            _profile = ScriptableObject.CreateInstance<VolumeProfile>();
            _profile.name = "Gameplay vignette (runtime)";
            _vignette = _profile.Add<Vignette>(true);
            _vignette.color.Override(Color.black);
            _vignette.intensity.Override(0);
            _vignette.smoothness.Override(_config.VignetteSmoothness);
            _vignette.rounded.Override(true);
            _vignette.center.Override(new Vector2(.5f, .5f));
            _volume = host.AddComponent<Volume>();
            _volume.isGlobal = true;
            // A global volume with priority 1000 and full weight, so it ranks above volumes of
            // lower priority.
            _volume.priority = 1000;
            _volume.weight = 1;
            _volume.sharedProfile = _profile;
            return true;
        }

        protected override void OnDisable()
        {
            // Clears the smoothing state and the vignette so that re-enabling starts with no
            // darkening.
            _intensity = _velocity = 0;
            if (_vignette != null) _vignette.intensity.value = 0;
        }

        public void Dispose()
        {
            Disable();
            if (_cameraData != null) _cameraData.volumeLayerMask = _originalVolumeMask;
            if (_camera != null) _camera.SetVolumeFrameworkUpdateMode(_originalUpdateMode);
            if (_volume != null) { _volume.enabled = false; UnityEngine.Object.Destroy(_volume.gameObject); }
            if (_vignette != null) UnityEngine.Object.Destroy(_vignette);
            if (_profile != null) UnityEngine.Object.Destroy(_profile);
        }
    }
}
