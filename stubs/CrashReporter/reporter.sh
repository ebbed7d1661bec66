#!/bin/sh
# Stand-in for the crash reporter program that CrashReporter starts: it only logs that it started
# and with which report.
log="$UNITY_PERSISTENT_DATA_PATH/CrashReporter/reporter.log"
echo "crash reporter stand-in started with report $UNITY_PERSISTENT_DATA_PATH/CrashReporter/data/crash_report.xml" | tee -a "$log"
