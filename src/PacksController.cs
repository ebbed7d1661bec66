using System.Collections.Generic;

/// <summary>
/// The animation catalogue under the name the categories panels use.
/// </summary>
public class PacksController : AnimationsController
{
    public List<Anim> GetAllAnimations()
    {
        return new List<Anim>(GetAnimationsInfo());
    }

    public bool PlayAnimation(string name)
    {
        return PlayAnim(name, true);
    }
}
