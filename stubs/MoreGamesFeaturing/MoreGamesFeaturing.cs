// Stand-in for the maker's "more games" menu widget: a component that logs when it is asked to fill itself.
using UnityEngine;

public class MoreGamesFeaturing : MonoBehaviour
{
    public void Generate(bool force)
    {
        Debug.Log("[MoreGames] generate (force: " + force + ")");
    }
}
