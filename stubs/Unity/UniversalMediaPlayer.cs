// Plain stand-in for the Universal Media Player component: it keeps the path and records that it plays.
using UnityEngine;

namespace UMP
{
    public class UniversalMediaPlayer : MonoBehaviour
    {
        public string Path { get; set; }
        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Only sets IsPlaying; UMP plays Path.
        /// </summary>
        public void Play()
        {
            IsPlaying = true;
        }
    }
}
