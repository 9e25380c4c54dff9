// inimigo melhor preparado - de machado
public class MachadoSrc : InimigoAdvSrc {
}
