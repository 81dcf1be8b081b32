/*
 * Contract for panels that take each measurement event and can stop logging.
 */
using Garribex.MilliK.Events;

namespace Garribex.MilliK.Forms
{
    public interface IDataPanel
    {
        void OnNewMeasurement(MeasurementEventArgs e);

        void StopLog();
    }
}
