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
	$(XVFB) dotnet test tests/MilliK.Tests

# The device's folders: the SD card, and Flashdrive\ (relative to the root) with the strings file.
device:
	mkdir -p "/SD Card/Log" /Flashdrive
	cp -n 002_GarribexMilliK/Flashdrive/milliKStrings.txt /Flashdrive/ 2>/dev/null || true

millik: device
	cd / && $(XVFB) mono $(BIN)/MilliK.exe

millik-bath: device
	python3 stubs/bath.py $(BATH_PORT) & bath=$$!; sleep 1; \
	cd / && MILLIK_BATH_PORT=$(BATH_PORT) LD_PRELOAD=$(BIN)/libptyfix.so $(XVFB) mono $(BIN)/MilliK.exe; \
	kill $$bath

loader: device
	cd / && $(XVFB) mono $(BIN)/MilliKLoader.exe $(ARGS)
