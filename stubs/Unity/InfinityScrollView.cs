// Small working replacement of the OneP InfinityScrollView plug-in: a view lays out its rows on the
// row items it holds as children (the scene's row items), filling the first ones and hiding the rest.
using UnityEngine;

namespace OneP.InfinityScrollView
{
    public class InfinityBaseItem : MonoBehaviour
    {
        public int Index;

        public virtual void Reload(InfinityScrollView _infinity, int _index)
        {
            Index = _index;
        }
    }

    public class InfinityScrollView : MonoBehaviour
    {
        public int RowCount { get; private set; }

        public void Setup(int rows)
        {
            RowCount = rows;
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject row = transform.GetChild(i).gameObject;
                row.SetActive(i < rows);
                if (i < rows)
                {
                    row.GetComponent<InfinityBaseItem>().Reload(this, i);
                }
            }
        }

        public void InternalReload()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                InfinityBaseItem row = transform.GetChild(i).gameObject.GetComponent<InfinityBaseItem>();
                if (row.gameObject.activeSelf)
                {
                    row.Reload(this, row.Index);
                }
            }
        }
    }
}

namespace OneP.Samples
{
    // Instance is the T of the current scene: the one created last.
    public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
    {
        public static T Instance { get; private set; }

        protected SingletonMono()
        {
            Instance = (T)this;
        }
    }
}
