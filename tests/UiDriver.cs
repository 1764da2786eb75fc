using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scada.Tests;

/// <summary>
/// Drives the dialogs that the code under test shows, through their controls.
/// </summary>
internal static class UiDriver
{
    /// <summary>
    /// Runs show, which opens a modal dialog; meanwhile each step is retried until it returns true.
    /// </summary>
    public static T Drive<T>(Func<T> show, params Func<bool>[] steps)
    {
        int stepIndex = 0;
        Exception error = null;
        DateTime deadline = DateTime.UtcNow.AddSeconds(20);
        using System.Windows.Forms.Timer timer = new() { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            try
            {
                if (stepIndex < steps.Length && steps[stepIndex]())
                    stepIndex++;
                else if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Шаг " + stepIndex + " не выполнен");
            }
            catch (Exception ex)
            {
                timer.Stop();
                error = ex;
                Application.OpenForms.Cast<Form>().Reverse().ToList().ForEach(f => f.Dispose());
            }
        };
        timer.Start();
        T result = show();
        timer.Stop();

        if (error != null)
            throw error;

        Assert.Equal(steps.Length, stepIndex);
        return result;
    }

    /// <summary>
    /// Gets the last open form of the type, or null.
    /// </summary>
    public static T Form<T>() where T : Form => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);

    /// <summary>
    /// Finds a control of the form by name.
    /// </summary>
    public static T Get<T>(this Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();
}
