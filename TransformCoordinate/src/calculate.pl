#!/usr/bin/perl
# Converts WGS84 latitude and longitude (decimal degrees, e.g. "60.1699" or "60.1699,N") to
# ETRS-TM35FIN and prints northing and easting in metres as N:E.
# ETRS-TM35FIN is transverse Mercator on GRS80, central meridian 27 E, scale 0.9996, false
# easting 500000, computed here with Krueger's series.
use strict;
use warnings;

my ($lat, $lon) = map { (split /,/)[0] } @ARGV[0, 1];
die "usage: calculate.pl latitude longitude\n" unless defined $lon;

my $pi = 4 * atan2(1, 1);
my ($a, $f, $k0, $lon0, $e0) = (6378137, 1 / 298.257222101, 0.9996, 27, 500000);
my $n = $f / (2 - $f);
my $e = sqrt($f * (2 - $f));
my $A1 = $a / (1 + $n) * (1 + $n**2 / 4 + $n**4 / 64);
my @h = ($n / 2 - 2 / 3 * $n**2 + 5 / 16 * $n**3 + 41 / 180 * $n**4,
         13 / 48 * $n**2 - 3 / 5 * $n**3 + 557 / 1440 * $n**4,
         61 / 240 * $n**3 - 103 / 140 * $n**4,
         49561 / 161280 * $n**4);

sub asinh { my $x = shift; log($x + sqrt($x * $x + 1)) }
sub atanh { my $x = shift; 0.5 * log((1 + $x) / (1 - $x)) }
sub sinh  { my $x = shift; (exp($x) - exp(-$x)) / 2 }
sub cosh  { my $x = shift; (exp($x) + exp(-$x)) / 2 }

my $phi = $lat * $pi / 180;
my $dl = ($lon - $lon0) * $pi / 180;
my $Q = asinh(sin($phi) / cos($phi)) - $e * atanh($e * sin($phi));
my $beta = atan2(sinh($Q), 1);
my $eta1 = atanh(cos($beta) * sin($dl));
my $xi1 = atan2(sin($beta), cos($beta) * cos($dl));
my ($xi, $eta) = ($xi1, $eta1);
for my $i (1 .. 4) {
    $xi  += $h[$i - 1] * sin(2 * $i * $xi1) * cosh(2 * $i * $eta1);
    $eta += $h[$i - 1] * cos(2 * $i * $xi1) * sinh(2 * $i * $eta1);
}
printf "%.3f:%.3f\n", $A1 * $xi * $k0, $A1 * $eta * $k0 + $e0;
