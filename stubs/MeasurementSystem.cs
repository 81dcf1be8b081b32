// Stand-in for the instrument's firmware file MeasurementSystem.dll: it carries the firmware version (the stand-in's
// default firmware 3.0.0) in its version resource, which the update checks of MilliK.exe and MilliKLoader.exe read.
// It holds no code: every measurement call goes to libMeasurementSystem.so (MeasurementSystem.c).
// Build: mcs -target:library -out:MeasurementSystem.dll MeasurementSystem.cs
[assembly: System.Reflection.AssemblyVersion("3.0.0.0")]
[assembly: System.Reflection.AssemblyFileVersion("3.0.0.0")]
