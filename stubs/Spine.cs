// Stand-in for the Spine runtime's Unity component (SkeletonAnimation, SkeletonDataAsset)
// (not Spine's code; written from the game's calls). Nothing is animated: it holds what the code sets.
using UnityEngine;

public class SkeletonDataAsset : Object { }

public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    public string initialAnimationName;
    public string AnimationName;
    public bool loop;

    // Starts over from the initial animation, when one is set.
    public void Reset()
    {
        if (!string.IsNullOrEmpty(initialAnimationName)) AnimationName = initialAnimationName;
    }
}

// Imported by game files; an internal type makes each namespace exist in the assembly.
namespace Spine.Unity { internal static class Namespace { } }
namespace SkeletonAnimationDemo { internal static class Namespace { } }
