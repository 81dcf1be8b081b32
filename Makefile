# Builds the four assemblies and the C stand-ins into bin/, runs the tests, and starts the programs
# the way the instrument does: in the root folder, with the stand-ins beside the programs.
BIN = $(CURDIR)/bin
XVFB = $(if $(DISPLAY),,xvfb-run -a -s "-screen 0 800x600x24")
export MONO_IOMAP = all
export MILLIK_INPUT ?= $(CURDIR)/stubs/readings.txt
BATH_PORT = /tmp/milliK-bath
# The measurement stand-in's conversion time a reading, for the start commands: about one pass a second
# over the three default channels. The tests run without it.
READING_MS = 330

.PHONY: all stubs test device millik millik-bath loader

all: stubs
	dotnet build MilliK.slnx

stubs: $(BIN)/MeasurementSystem.dll
	mkdir -p $(BIN)
	gcc -shared -fPIC -O2 -Wall -o $(BIN)/libMeasurementSystem.so stubs/MeasurementSystem.c -lpthread
	gcc -shared -fPIC -O2 -Wall -o $(BIN)/libcoredll.so stubs/coredll.c -lpthread
	gcc -shared -fPIC -O2 -Wall -o $(BIN)/libptyfix.so stubs/ptyfix.c -ldl

# The firmware file, rebuilt only when its source changes, so that an installed update stays newer.
$(BIN)/MeasurementSystem.dll: stubs/MeasurementSystem.cs
	mkdir -p $(BIN)
	mcs -target:library -out:$@ $<

test: all
	LD_PRELOAD=$(BIN)/libptyfix.so $(XVFB) dotnet test tests/MilliK.Tests

# The device's folders: the SD card, and Flashdrive\ (relative to the root), the program folder,
# where the built programs, the stand-ins, the strings file and its flag icons are installed (newer files only).
device: all
	mkdir -p "/SD Card/Log" /Flashdrive/Flags
	cp -u $(BIN)/*.exe $(BIN)/*.dll $(BIN)/*.so $(BIN)/*.config 002_GarribexMilliK/Flashdrive/milliKStrings.txt /Flashdrive/
	cp -u 002_GarribexMilliK/Flashdrive/Flags/*.ico /Flashdrive/Flags/

millik: device
	cd / && MILLIK_READING_MS=$(READING_MS) $(XVFB) mono /Flashdrive/MilliK.exe

millik-bath: device
	python3 stubs/bath.py $(BATH_PORT) & bath=$$!; sleep 1; \
	cd / && MILLIK_READING_MS=$(READING_MS) MILLIK_BATH_PORT=$(BATH_PORT) LD_PRELOAD=/Flashdrive/libptyfix.so $(XVFB) mono /Flashdrive/MilliK.exe; \
	kill $$bath

loader: device
	cd / && MILLIK_READING_MS=$(READING_MS) $(XVFB) mono /Flashdrive/MilliKLoader.exe $(ARGS)
