/*
 * Declares one member, ShowForm, for types that can display a form.
 */
namespace Ralnotec.Profiler
{
    public interface IShowForm
    {
        void ShowForm();
    }
}
