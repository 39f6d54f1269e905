/*
 * Shows a health bar scaled horizontally by the HP fraction and hides it 3 seconds after the last
 * hit, unless it is set to stay visible.
 */
using UnityEngine;

namespace TormeRix.Gameplay
{
	public class HPBar : MonoBehaviour {

        public SpriteRenderer mHPBar;
		bool mAlwaysShow = false;
        Color mColor = Color.red;
        float mTimer = 3.0f;
		public bool AlwaysShow{set{mAlwaysShow = value;}}
        public void SetColor(Color mycolor)
        {
            mColor = mycolor;
        }

        /// <summary>
        /// hp is a fraction: negative values clamp to 0, and 0.2 or below keeps the bar shown,
        /// overriding any AlwaysShow value.
        /// </summary>
        public void SetHPPercen(float hp)
        {
            hp = hp < 0 ? 0 : hp;
			Vector3 InScale = mHPBar.transform.localScale;
			InScale.x = hp;
			mHPBar.transform.localScale = InScale;
            mHPBar.color = mColor;
			mAlwaysShow = hp <= 0.2f;
        }
        private void Update()
        {
            // Once the timer runs out, nothing happens until OnHit restarts it at 3 seconds and
            // shows the bar again.
            if(mTimer <= 0)
            {
                return;
            }
            mTimer -= Time.deltaTime;
            if(mTimer <= 0 && !mAlwaysShow)
            {
                gameObject.SetActive(false);
            }
        }
        public void OnHit()
        {
            mTimer = 3;
            gameObject.SetActive(true);
        }
	}
}
