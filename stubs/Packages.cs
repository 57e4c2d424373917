// Stand-ins for Unity packages that are not on these machines: the Visual Effect Graph's
// VisualEffect, TextMeshPro's TextMeshProUGUI, Cinemachine's virtual camera and NaughtyAttributes'
// InputAxis attribute. Each is a plain record for the host to read back.
using System;
using UnityEngine;

namespace UnityEngine.VFX
{
    public class VisualEffect : Component
    {
        public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : Component
    {
        public Transform Follow;
    }
}

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InputAxis : Attribute
    {
    }
}
