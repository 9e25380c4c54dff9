// inimigo melhor preparado - faquista
public class FaquistaSrc : InimigoAdvSrc {
}
