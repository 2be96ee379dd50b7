// Small replacement for the UI kit: not the kit. Widget bounds measured in plain units.
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIMath
{
    // 文字每个字 10 宽 20 高, 颜色码 [rrggbb] 和 [-] 不算; 其他控件用 localScale 的 x, y
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        Vector3 min = Vector3.zero, max = Vector3.zero;
        bool any = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            Vector3 size = new Vector3(w.transform.localScale.x, w.transform.localScale.y, 0);
            UILabel label = w as UILabel;
            if (label != null) { size = new Vector3(Regex.Replace(label.text, "\\[[0-9a-fA-F]{6}\\]|\\[-\\]", "").Length * 10, 20, 0); }
            Vector3 center = w.transform.position - relativeTo.position;
            Vector3 low = center - size * 0.5f, high = center + size * 0.5f;
            if (!any) { min = low; max = high; any = true; }
            min = new Vector3(Mathf.Min(min.x, low.x), Mathf.Min(min.y, low.y), Mathf.Min(min.z, low.z));
            max = new Vector3(Mathf.Max(max.x, high.x), Mathf.Max(max.y, high.y), Mathf.Max(max.z, high.z));
        }
        Bounds bounds = new Bounds();
        bounds.center = (min + max) * 0.5f;
        bounds.size = max - min;
        return bounds;
    }

}
