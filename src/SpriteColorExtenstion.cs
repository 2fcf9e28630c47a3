namespace SpriteColorExtenstion {
}
