/*
 * True only when the list is not null and index lies in 0..Count−1.
 */
using System.Collections.Generic;

public static class ListEx
{
    public static bool HasIndex<T>(IList<T> lst, int index)
    {
        return lst != null && index >= 0 && index < lst.Count;
    }
}
