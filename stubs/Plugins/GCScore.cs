// Stand-in for the iOS native plugin's Game Center score type: BlockManager only declares a field of it, so it is empty.
public class GCScore {
}
