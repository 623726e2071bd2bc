using UnityEngine;

namespace SELVILIN.Story
{
    /// <summary>
    /// Outline around an interactive object. Its visibility goes from 0 (hidden) to 1 (fully shown) and back,
    /// at the speed given to the fades (in units per second).
    /// </summary>
    public class Outline : MonoBehaviour
    {
        private float _target;
        private float _speed;

        public float Visibility { get; private set; }

        public void FadeIn(float pSpeed)
        {
            _target = 1f;
            _speed = pSpeed;
        }

        public void FadeOut(float pSpeed)
        {
            _target = 0f;
            _speed = pSpeed;
        }

        private void Update()
        {
            Visibility = Mathf.MoveTowards(Visibility, _target, _speed * Time.deltaTime);
        }
    }
}
