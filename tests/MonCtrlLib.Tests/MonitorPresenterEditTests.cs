using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MonCtrlLib;
using Xunit;
using Bag = MonitorFileTests.Bag;

public class MonitorPresenterEditTests
{
    private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    // The presenter without its reading thread, on a model and a view answered by property bags
    // (the view's controls are real ones). The message service names WPF types (not under Mono).
    private static (MonitorControlPresenter, IMonitorControl) Presenter()
    {
        var presenter = new MonitorControlPresenter(Bag.Of<Core.Lib.Interface.ICustomLogger>(), null, null, null, null, null, null);
        var view = Bag.Of<IMonitorControl>();
        typeof(MonitorControlPresenter).GetField("_model", Private).SetValue(presenter, Bag.Of<IMonitorControlModel>(("MonCtrlStyle", Bag.Of<IMonCtrlStyle>())));
        typeof(MonitorControlPresenter).GetField("_view", Private).SetValue(presenter, view);
        return (presenter, view);
    }

    // A legend column dragged to zero width still gets its cell painted.
    [Fact]
    public void LegendCellOfZeroWidthIsPainted()
    {
        var (presenter, _) = Presenter();
        using (var canvas = new Bitmap(10, 10))
        using (var graphics = Graphics.FromImage(canvas))
        {
            var item = new ListViewItem(new[] { "a", "b" });
            var e = new DrawListViewSubItemEventArgs(graphics, new Rectangle(0, 0, 0, 16), item, item.SubItems[1], 5, 1, new ColumnHeader(), ListViewItemStates.Default);

            Assert.Null(Record.Exception(() => presenter.listViewLegend_DrawSubItem(null, e)));
        }
    }

    // A minimised window gives the chart height 0; the zoomed scroll range is there after restoring.
    [Fact]
    public void ScrollRangeOutlivesAChartOfZeroHeight()
    {
        var (presenter, view) = Presenter();
        view.ChartCtrl.Height = 200;
        presenter.chartCtrl_SizeChanged(view.ChartCtrl, EventArgs.Empty);
        view.VScrollBar.Maximum = 400;

        view.ChartCtrl.Height = 0;
        presenter.chartCtrl_SizeChanged(view.ChartCtrl, EventArgs.Empty);
        view.ChartCtrl.Height = 200;
        presenter.chartCtrl_SizeChanged(view.ChartCtrl, EventArgs.Empty);

        Assert.Equal(400, view.VScrollBar.Maximum);
    }
}
