// Stand-in for Unity's UI GridLayoutGroup: cells of cellSize, row by row from the upper left.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] private Constraint m_Constraint;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get => m_CellSize;
            set => m_CellSize = value;
        }

        public Constraint constraint
        {
            get => m_Constraint;
            set => m_Constraint = value;
        }

        public int constraintCount
        {
            get => m_ConstraintCount;
            set => m_ConstraintCount = value;
        }

        /// <summary>
        /// Each active child is sized to cellSize and goes to column i % columns, row i / columns, from
        /// the upper left corner inside the padding (no spacing or alignment). Columns: constraintCount,
        /// or as many as constraintCount rows need, or (Flexible) as many as fit across.
        /// </summary>
        public override void SetLayoutVertical()
        {
            RectTransform self = rectTransform;
            if (self == null)
            {
                return;
            }
            Rect area = self.rect;
            var children = rectChildren;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? (children.Count + constraintCount - 1) / constraintCount
                : Mathf.FloorToInt((area.width - padding.left - padding.right) / cellSize.x);
            columns = System.Math.Max(columns, 1);
            for (int i = 0; i < children.Count; i++)
            {
                RectTransform child = children[i];
                child.sizeDelta = cellSize;
                Rect r = child.rect;
                child.anchoredPosition = new Vector2(area.xMin + padding.left + i % columns * cellSize.x - r.xMin,
                    area.yMax - padding.top - i / columns * cellSize.y - r.yMax);
            }
        }
    }
}
