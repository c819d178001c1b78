// Stand-in for the HyprMediate ad network SDK (service not available here): no ad is ever available.
public static class HyprMediate {
    public static bool IsAdAvailable() {
        return false;
    }

    public static void ShowAd() {
    }
}
