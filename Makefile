# Builds the four assemblies and the C stand-ins into bin/, runs the tests, and starts the programs
# the way the instrument does: in the root folder, with the stand-ins beside the programs.
BIN = $(CURDIR)/bin
XVFB = $(if $(DISPLAY),,xvfb-run -a -s "-screen 0 800x600x24")
export MONO_IOMAP = all
export MILLIK_INPUT ?= $(CURDIR)/stubs/readings.txt
BATH_PORT = /tmp/milliK-bath

.PHONY: all stubs test device millik millik-bath loader

all: stubs
	dotnet build MilliK.slnx

stubs:
	mkdir -p $(BIN)
	gcc -shared -fPIC -O2 -Wall -o $(BIN)/libMeasurementSystem.so stubs/MeasurementSystem.c -lpthread
	gcc -shared -fPIC -O2 -Wall -o $(BIN)/libcoredll.so stubs/coredll.c -lpthread
	gcc -shared -fPIC -O2 -Wall -o $(BIN)/libptyfix.so stubs/ptyfix.c -ldl

test: all
	LD_PRELOAD=$(BIN)/libptyfix.so $(XVFB) dotnet test tests/MilliK.Tests

# The device's folders: the SD card, and Flashdrive\ (relative to the root), the program folder,
# where the built programs, the stand-ins and the strings file are installed (newer files only).
device: all
	mkdir -p "/SD Card/Log" /Flashdrive
	cp -u $(BIN)/*.exe $(BIN)/*.dll $(BIN)/*.so $(BIN)/*.config 002_GarribexMilliK/Flashdrive/milliKStrings.txt /Flashdrive/

millik: device
	cd / && $(XVFB) mono /Flashdrive/MilliK.exe

millik-bath: device
	python3 stubs/bath.py $(BATH_PORT) & bath=$$!; sleep 1; \
	cd / && MILLIK_BATH_PORT=$(BATH_PORT) LD_PRELOAD=/Flashdrive/libptyfix.so $(XVFB) mono /Flashdrive/MilliK.exe; \
	kill $$bath

loader: device
	cd / && $(XVFB) mono /Flashdrive/MilliKLoader.exe $(ARGS)
