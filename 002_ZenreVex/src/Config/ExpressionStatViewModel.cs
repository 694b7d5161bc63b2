/*
 * Pairs the base entity editing with a nested expression editor: SetModel rebuilds the editor from
 * the model, and GetModel writes the base values and then the edited expression back into the
 * model it is given.
 */
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits an ExpressionStat: its name and description, and its expression, which must give a
    /// number.
    /// </summary>
    public class ExpressionStatViewModel : MultiEntityViewModel<ExpressionStat>
    {
        private StatisticalExpressionViewModel _Expression;

        public ExpressionStatViewModel(ExpressionStat model) : base(model)
        {
        }

        public override void SetModel(ExpressionStat model)
        {
            base.SetModel(model);
            // A model with no expression gets a fresh empty one, so the editor always has an
            // expression to edit.
            Expression = new StatisticalExpressionViewModel(model.Expression ?? new StatisticalExpression()) { ShouldBeDouble = true };
        }

        public override ExpressionStat GetModel(ExpressionStat model)
        {
            base.GetModel(model);
            model.Expression = Expression.GetModel();
            return model;
        }

        public StatisticalExpressionViewModel Expression
        {
            get { return _Expression; }
            set { _Expression = value; RaisePropertyChanged(); }
        }
    }
}
